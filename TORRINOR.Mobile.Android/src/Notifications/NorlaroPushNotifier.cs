using TORRINOR.Mobile.Android.Interop;
using TORRINOR.Mobile.Domain.Notifications;

namespace TORRINOR.Mobile.Android.Notifications
{
    /// <summary>
    /// Marker type that binds the shared PushNotifier behaviour to the INorlaroPushNotifier
    /// interface.
    /// </summary>
    public class NorlaroPushNotifier : PushNotifier, INorlaroPushNotifier
    {
    }
}
