/*
 * Mirrors a dialog storage onto a view manager. When the storage's head dialog changes, the old
 * dialog is hidden and the new one shown. When the manager is activated or deactivated, the
 * current dialog is shown or hidden. Every view call is posted to the main thread through
 * Xamarin.Essentials, and its conditions are checked when the posted action runs, not when it is
 * queued. Removed dialogs are disposed if they implement IDisposable.
 */
using System;
using Xamarin.Essentials;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.Infrastructure.Common.Dialogs
{
    public class DialogService : IDialogService
    {
        private readonly IDialogViewManager _manager;
        private readonly IDialogStorage _dialogs;

        public DialogService(IDialogStorage dialogs, IDialogViewManager viewManager)
        {
            _dialogs = dialogs;
            _dialogs.CurrentDialogChanged += OnCurrentDialogChanged;
            _dialogs.DialogRemoved += OnDialogRemoved;

            _manager = viewManager;
            _manager.Activated += OnDialogManagerActivated;

            // Covers a dialog that was already queued before this service subscribed to the
            // storage events.
            var dialog = _dialogs.Current;
            if (dialog != null)
            {
                ShowDialog(dialog);
            }
        }

        private void ShowDialog(IDialogModel dialog)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Dialogs whose IsOpened is false are skipped here, even though they stay Current
                // in the storage.
                if (_manager.IsActive && dialog.IsOpened)
                {
                    _manager.Show(dialog);
                }
            });
        }

        private void HideDialog(IDialogModel dialog)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (_manager.IsActive)
                {
                    _manager.Hide(dialog);
                }
            });
        }

        private void OnDialogManagerActivated(bool active)
        {
            var dialog = _dialogs.Current;
            if (dialog == null)
            {
                return;
            }

            if (active)
            {
                ShowDialog(dialog);
            }
            else
            {
                HideDialog(dialog);
            }
        }

        private void OnDialogRemoved(IDialogModel dialog)
        {
            (dialog as IDisposable)?.Dispose();
        }

        private void OnCurrentDialogChanged(IDialogModel dialogToHide, IDialogModel dialogToShow)
        {
            // The storage raises this event only when the two instances differ, so equal arguments
            // mean an inconsistent caller.
            if (dialogToHide == dialogToShow)
            {
                throw new InvalidProgramException("Dialog model was replaced by itself");
            }

            // Hide is posted before show, so the main thread runs them in that order.
            if (dialogToHide != null)
            {
                HideDialog(dialogToHide);
            }

            if (dialogToShow != null)
            {
                ShowDialog(dialogToShow);
            }
        }
    }
}
