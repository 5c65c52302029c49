/*
 * Repository contract for languages keyed by int; it adds no members.
 */
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces
{
    public interface ILanguageRepository : IRepository<int, Language>
    {
    }
}
