/*
 * Carries a single count in Quantity.
 */
namespace TORRINOR.Mobile.Domain.Api.Models.ScheduledCall
{
    public class ScheduledQuantityModel
    {
        public int Quantity { get; set; }
    }
}
