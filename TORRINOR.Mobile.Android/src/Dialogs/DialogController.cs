/*
 * Subscribes to Xamarin.Essentials connectivity changes on construction and, whenever network
 * access becomes Internet, drops every stored ValidationErrorDialogModel from the injected dialog
 * storage. Dispose removes the handler; because the event is static, an undisposed controller
 * stays referenced and keeps reacting.
 */
using System;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Android.Dialogs
{
    /// <summary>
    /// Dialog controller controller.
    /// </summary>
    public class DialogController: IDisposable
    {
        /// <summary>
        /// Instantiate a <see cref="DialogController"/> instance.
        /// </summary>
        /// <param name="dialogs">The dialog storage.</param>
        public DialogController(IDialogStorage dialogs)
        {
            _dialogs = dialogs;

            Connectivity.ConnectivityChanged += ConnectivityOnConnectivityChanged;
        }

        private readonly IDialogStorage _dialogs;

        public void Dispose()
        {
            Connectivity.ConnectivityChanged -= ConnectivityOnConnectivityChanged;
        }

        private void ConnectivityOnConnectivityChanged(object sender,
                                                       ConnectivityChangedEventArgs e)
        {
            // Other access levels, such as none, local or constrained, leave the dialogs in place.
            if (e.NetworkAccess == NetworkAccess.Internet)
            {
                _dialogs.DropAll<ValidationErrorDialogModel>();
            }
        }
    }
}
