/*
 * Gives an entity a read-only Id of type TId.
 */
namespace TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces
{
    public interface IEntity<out TId>
    {
        TId Id { get; }
    }
}
