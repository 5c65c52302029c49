/*
 * Distance unit entity that defaults to miles with code "mi"; ToString returns the code, so a
 * default instance prints "mi".
 */
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;
namespace TORRINOR.Mobile.Domain.Models.CompanySettings
{
    public class DistanceModel : IEntity<int>
    {
        public int Id { get; set; } = 1;
        public string Code { get; set; } = "mi";
        public string Name { get; set; } = "Mile";

        public override string ToString()
        {
            return Code;
        }
    }
}
