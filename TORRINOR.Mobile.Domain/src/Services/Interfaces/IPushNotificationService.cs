/*
 * Contract for push ids: save the device id for VoIP notifications, register OneSignal player ids
 * for VoIP and user notifications, and update the server player id in either synchronous or async
 * form.
 */
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IPushNotificationService
    {
        bool UpdateNotificationIdsForAndroidAndIOSVoipNotifications();

        Task RegisterAndUpdateOneSignalPlayerIdForVoipNotifications(string key);

        Task RegisterAndUpdateOneSignalPlayerIdForUserNotifications(string key);

        void SaveDevicePushNotificationIdForAndroidAndIOSVoipNotifications(string key);

        Task<bool> UpdateServerPlayerIdIfNeededAsync();

        bool UpdateServerPlayerIdIfNeeded();
    }
}
