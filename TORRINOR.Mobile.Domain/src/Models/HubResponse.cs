/*
 * Holds the success flag and error text of a hub call.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public class HubResponse
    {
        public string Error { get; set; }

        public bool Success { get; set; }
    }
}
