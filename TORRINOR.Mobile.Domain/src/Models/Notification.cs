/*
 * Wraps a message string that stays fixed after construction.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public class Notification
    {
        public string Message { get; }

        public Notification(string message)
        {
            Message = message;
        }
    }
}
