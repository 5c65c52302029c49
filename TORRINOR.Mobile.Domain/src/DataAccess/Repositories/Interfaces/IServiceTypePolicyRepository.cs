/*
 * Repository contract that stores CompanyPolicyModel items keyed by int; it adds no members.
 */
using TORRINOR.Mobile.Domain.Models.Account;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces
{
    public interface IServiceTypePolicyRepository : IRepository<int, CompanyPolicyModel>
    {
    }
}
