/*
 * Country entity with the integer Id required by IEntity<int>, plus a name and a code.
 */
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;

namespace TORRINOR.Mobile.Domain.Models
{
    public class Country : IEntity<int>
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }
    }
}
