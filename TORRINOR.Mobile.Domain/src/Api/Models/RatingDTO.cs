/*
 * Two integer scores given to a call: quality and peer rate.
 */
namespace TORRINOR.Mobile.Domain.Api.Models
{
    public class RatingDTO
    {
        public int CallQuality { get; set; }
        public int PeerRate { get; set; }
    }
}
