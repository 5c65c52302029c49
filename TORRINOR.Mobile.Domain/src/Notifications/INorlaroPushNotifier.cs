using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.Domain.Notifications
{
    /// <summary>
    /// The app's own push notifier; it shows notifications as IPushNotifier does.
    /// </summary>
    public interface INorlaroPushNotifier : IPushNotifier
    {
    }
}
