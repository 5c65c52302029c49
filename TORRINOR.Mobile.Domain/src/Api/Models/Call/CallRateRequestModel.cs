/*
 * Request that names a call by id and gives it quality and peer scores.
 */
namespace TORRINOR.Mobile.Domain.Api.Models.Call
{
    public class CallRateRequestModel
    {
        public int CallId { get; set; }
        public int CallQuality { get; set; }
        public int PeerRate { get; set; }
    }
}
