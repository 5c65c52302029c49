/*
 * Shows a notification made of a title, a message and a dictionary of extra string parameters.
 */
using System.Collections.Generic;

namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    public interface IPushNotifier
    {
        void ShowNotification(
            string title,
            string message,
            IDictionary<string, string> additionalParameters);
    }
}
