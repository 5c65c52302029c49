/*
 * Contract to fetch the pre-call form for a given client company account id, asynchronously.
 */
using TORRINOR.Mobile.Domain.Api.Models.Forms;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface ICustomFormService
    {
        Task<FormApiModel> GetPreCallForm(int clientCompanyAccountId);
    }
}
