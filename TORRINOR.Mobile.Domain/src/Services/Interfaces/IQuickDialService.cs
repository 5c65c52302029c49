/*
 * Contract for quick-dial settings: get all of them or those for given company accounts, clear,
 * set and update.
 */
using TORRINOR.Mobile.Domain.Api.Models.QuickDial;
using TORRINOR.Mobile.Domain.Models.QuickDial;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IQuickDialService
    {
        IList<QuickDialInfoModel> GetSettings();
        IList<QuickDialInfoModel> GetSettingsFor(int companyAccountId);
        /// <summary>
        /// This overload takes an array of company account ids instead of a single id.
        /// </summary>
        IList<QuickDialInfoModel> GetSettingsFor(int[] companyAccountId);

        void Clear();
        /// <summary>
        /// Settings go in as a QuickDialSettingsDTO, while the getters return lists of
        /// QuickDialInfoModel.
        /// </summary>
        void SetSettings(QuickDialSettingsDTO quickDialSettings);

        Task Update();
    }
}
