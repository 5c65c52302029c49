using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;
using SQLite;

namespace TORRINOR.Mobile.Domain.Models
{
    /// <summary>
    /// Dictionary language, stored in SQLite under the server's Id; equal when the Ids match.
    /// </summary>
    [Table("Language")]
    public class Language : IEntity<int>
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public string EnglishName { get; set; }

        public override bool Equals(object obj)
        {
            return obj is Language other && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id;
        }
    }
}
