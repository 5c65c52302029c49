/*
 * Base entity that maps an integer Id to an auto-incrementing primary key column named ID.
 */
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;
using SQLite;

namespace TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Entities
{
    public abstract class EntityBase : IEntity<int>
    {
        [PrimaryKey]
        [AutoIncrement]
        [Column("ID")]
        public abstract int Id { get; set; }
    }
}
