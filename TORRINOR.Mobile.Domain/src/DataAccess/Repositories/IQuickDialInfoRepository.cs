/*
 * Repository contract for quick-dial info models keyed by int; it adds no members.
 */
using TORRINOR.Mobile.Domain.Models.QuickDial;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories
{
    public interface IQuickDialInfoRepository : IRepository<int, QuickDialInfoModel>
    {
    }
}
