/*
 * Shows at most one dialog at a time on whichever Activity is currently attached. Attach and
 * Detach switch that screen under a lock, dismiss any open dialog and raise Activated. Show posts
 * to the screen's UI thread, replaces the current dialog with a newly built one and records both
 * the alert and its model; Hide or the dialog's own dismissal clears that record.
 */
using Android.App;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using System;
using TORRINOR.Mobile.Infrastructure.Common.Log;

namespace TORRINOR.Mobile.Android.Dialogs
{
    public class DialogViewManager : IDialogViewManager
    {
        /// <summary>
        /// Volatile so IsActive can be read from other threads without taking the lock.
        /// </summary>
        private volatile bool _isActive = false;
        public bool IsActive => _isActive;
        private AlertDialog _currentAlert;
        private IDialogModel _currentDialog;
        private Activity _currentScreen;
        private readonly DialogViewFactory _factory;
        public event Action<bool> Activated;
        private readonly object _locker = new object();
        public DialogViewManager()
        {
            _factory = new DialogViewFactory();
        }
        public void Attach(Activity screen)
        {
            SwitchCurrentScreen(screen, true);
        }
        public void Detach(Activity screen)
        {
            SwitchCurrentScreen(screen, false);
        }
        /// <summary>
        /// Replaces the dialog on the current screen with one built for the given model.
        /// </summary>
        public void Show(IDialogModel dialog)
        {
            if (dialog == null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }
            // Nothing happens when no screen is attached at call time.
            _currentScreen?.RunOnUiThread(() =>
            {
                // Re-read because the screen may have been switched between posting and running.
                var screen = _currentScreen;
                if (screen == null || (screen is ICustomDialogPresenterScreen presenter && !presenter.ShouldShowDialog(dialog)))
                {
                    return;
                }
                DismissCurrentDialog();
                var alert = _factory.Create(screen, dialog);
                _currentAlert = alert;
                _currentDialog = dialog;
                // The closure holds this model, so an older alert's dismissal cannot clear a newer
                // dialog's record.
                alert.DismissEvent += (sender, e) => OnAlertDismissed(dialog, alert);
                // Show failures are logged instead of being thrown out of the UI-thread callback.
                Try(alert.Show);
            });
        }
        public void Hide(IDialogModel dialog)
        {
            if (dialog == null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }
            // Matches by reference only; hiding a model that is no longer current does nothing.
            // This runs on the caller's thread.
            if (_currentDialog == dialog)
            {
                DismissCurrentDialog();
            }
        }
        private void SwitchCurrentScreen(Activity screen, bool activated)
        {
            lock (_locker)
            {
                // Skips no-op switches, such as attaching the current screen again or detaching a
                // screen that is not current, so a stale Activity's Detach cannot clear a newer
                // one.
                if ((_currentScreen == screen) == activated)
                {
                    return;
                }
                DismissCurrentDialog();
                _currentScreen = activated ? screen : null;
                _isActive = activated;
            }
            // Raised outside the lock, so handlers do not run while it is held.
            Activated?.Invoke(_isActive);
        }
        private void DismissCurrentDialog()
        {
            LogHelper.Call(nameof(DialogViewManager), nameof(DismissCurrentDialog), $"Title: {_currentDialog?.Title}, Message: {_currentDialog?.Message}");
            var alert = _currentAlert;
            // Cleared before Dismiss, so the DismissEvent handler finds no match and leaves the
            // new state alone.
            _currentAlert = null;
            _currentDialog = null;
            if (alert != null && alert.IsShowing)
            {
                Try(alert.Dismiss);
            }
        }
        private bool IsAlertOwnerActive(AlertDialog alert)
        {
            var ownerActivity = alert?.OwnerActivity;
            // True only for an alert whose owner Activity exists and is neither destroyed nor
            // finishing.
            return ownerActivity != null && !ownerActivity.IsDestroyed && !ownerActivity.IsFinishing;
        }
        private bool Try(Action action)
        {
            bool res = true;
            try
            {
                action();
            }
            catch (Exception ex)
            {
                res = false;
                LogHelper.Error(ex);
            }
            return res;
        }
        private void OnAlertDismissed(IDialogModel dialog, AlertDialog alert)
        {
            if (dialog == _currentDialog)
            {
                _currentAlert = null;
                _currentDialog = null;
            }
        }
    }
}
