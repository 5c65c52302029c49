/*
 * Contract to show an incoming call notification with a call id, a message and a video flag, to
 * dismiss it, and to report whether one exists.
 */
namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IIncomingCallNotifier
    {
        bool HasIncomingCall { get; }
        void ShowIncomingCallNotification(int callId, string message, bool isVideo);
        void DismissIncomingCallNotification();
    }
}
