/*
 * Repository contract for language policy models keyed by int; it adds no members.
 */
using TORRINOR.Mobile.Domain.Api.Models.Account;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces
{
    public interface ILanguagePolicyRepository : IRepository<int, LanguagePolicyModel>
    {
    }
}
