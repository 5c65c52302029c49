using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;
using SQLite;

namespace TORRINOR.Mobile.Domain.Models
{
    /// <summary>
    /// Dictionary service type, stored in SQLite under the server's Id; equal when the Ids match.
    /// </summary>
    [Table("ServiceType")]
    public class ServiceType : IEntity<int>
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }

        public override bool Equals(object obj)
        {
            return obj is ServiceType other && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }
    }
}
