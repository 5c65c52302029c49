/*
 * Contract for fetching the accounts asynchronously as one AccountsModel.
 */
using TORRINOR.Mobile.Domain.Api.Models.Membership;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IAccountService 
    {
        Task<AccountsModel> GetAccounts();
    }
}
