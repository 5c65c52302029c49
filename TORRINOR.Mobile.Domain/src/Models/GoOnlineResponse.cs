/*
 * Adds the connection id to a hub call's result.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public class GoOnlineResponse : HubResponse
    {
        public string ConnectionId { get; set; }
    }
}
