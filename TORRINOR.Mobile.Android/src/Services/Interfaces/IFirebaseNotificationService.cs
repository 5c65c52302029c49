/*
 * Handles Firebase notifications through asynchronous setup, taking in a new token, and handling a
 * received message's key-value data with an Android context.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;

namespace TORRINOR.Mobile.Android.Services.Interfaces
{
    public interface IFirebaseNotificationService
    {
        Task Initialize();

        void UpdateFirebaseToken(string token);

        void MessageReceived(Context context, IDictionary<string, string> data);
    }
}
