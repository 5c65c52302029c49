/*
 * Contract to fetch redial info for one company account id, asynchronously.
 */
using TORRINOR.Mobile.Domain.Api.Models.Call;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IRedialService
    {
        Task<RedialInfoModel> GetRedialInfo(int companyAccountId);
    }
}
