/*
 * Copies call quality and peer rating from the DTO into values that stay fixed.
 */
using TORRINOR.Mobile.Domain.Api.Models;

namespace TORRINOR.Mobile.Domain.Models
{
    public class Rating
    {
        public int CallQuality { get; }

        public int PeerRate { get; }

        public Rating(RatingDTO ratingDTO)
        {
            CallQuality = ratingDTO.CallQuality;
            PeerRate = ratingDTO.PeerRate;
        }
    }
}
