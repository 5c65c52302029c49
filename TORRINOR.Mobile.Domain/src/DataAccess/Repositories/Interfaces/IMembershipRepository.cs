/*
 * Repository contract for membership models keyed by int; it adds no members.
 */
using TORRINOR.Mobile.Domain.Models.Membership;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces
{
    public interface IMembershipRepository : IRepository<int, MembershipModel>
    {
    }
}
