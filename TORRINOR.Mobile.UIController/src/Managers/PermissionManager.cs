/*
 * Turns the permission provider's three-valued answers into results for the UI and shows a warning
 * when a permission is denied. A null from the provider is returned as null and a true as true. On
 * false, the audio and camera checks show an OK warning dialog under a fixed id on every call. The
 * notification check shows its warning only while two flags on the app info instance are unset,
 * and the dialog's callback can set and save the don't-show flag.
 */
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using TORRINOR.Mobile.Domain.Services.Interfaces;

namespace TORRINOR.Mobile.UIController.Managers
{
    public class PermissionManager : IPermissionManager
    {
        /// <summary>
        /// Fixed ids passed to OkDialogModel.GetOrCreate for the audio and camera warnings.
        /// </summary>
        private const string AudioPermissionWarningDialogID = "AudioPermissionWarningDialogID";
        private const string CameraPermissionWarningDialogID = "CameraPermissionWarningDialogID";

        #region Fields

        private readonly IDialogStorage _dialogStorage;
        private readonly IPermissionProvider _permissionProvider;
        private readonly IAppInfoService _appInfoService;
        #endregion

        #region Constructors

        public PermissionManager(IDialogStorage dialogStorage, IPermissionProvider permissionProvider, IAppInfoService appInfoService)
        {
            _dialogStorage = dialogStorage;
            _permissionProvider = permissionProvider;
            _appInfoService = appInfoService;
        }
        #endregion

        /// <summary>
        /// Returns false on every denied check, and shows the warning dialog only while neither the
        /// shown flag nor the don't-show flag is set.
        /// </summary>
        public bool? CheckNotificationPermission()
        {
            if (_permissionProvider.NotificationPermissionGranted == null)
            {
                return null;
            }

            // The provider returns bool?, so == true is needed here; only a definite false reaches
            // the warning logic below.
            if (_permissionProvider.NotificationPermissionGranted == true)
            {
                return true;
            }

            // Example: a second denied check after the warning was shown returns false with no
            // dialog, because IsNotificationPermissionWarningShown is already true.
            if (_appInfoService.Instance.IsNotificationPermissionWarningShown || _appInfoService.Instance.DontShowNotificationPermissionWarning)
            {
                return false;
            }
            // The flag is set before the dialog is shown, so a check made while the dialog is open
            // does not show it again.
            _appInfoService.Instance.IsNotificationPermissionWarningShown = true;

            // The dialog receives DontShowNotificationPermissionWarning as its callback, and the
            // dialog decides when to invoke it.
            NotificationPermissionWarningDialogModel.GetOrCreate().Show(DontShowNotificationPermissionWarning);

            return false;
        }

        /// <summary>
        /// Sets and saves the don't-show flag; the shown flag set above is not saved by this class.
        /// </summary>
        private void DontShowNotificationPermissionWarning()
        {
            _appInfoService.Instance.DontShowNotificationPermissionWarning = true;
            _appInfoService.Save();
        }

        public bool? CheckAudioPermission()
        {
            if (_permissionProvider.AudioPermissionGranted == null)
            {
                return null;
            }

            if (_permissionProvider.AudioPermissionGranted == true)
            {
                return true;
            }

            // Unlike the notification check, a denied audio permission shows this dialog on every
            // check, under AudioPermissionWarningDialogID.
            OkDialogModel.GetOrCreate(AudioPermissionWarningDialogID).Show("Warning", "Audio permission is not granted. These can be configured in Settings.", null);

            return false;
        }

        public bool? CheckCameraPermission()
        {
            if (_permissionProvider.CameraPermissionGranted == null)
            {
                return null;
            }

            if (_permissionProvider.CameraPermissionGranted == true)
            {
                return true;
            }

            // Follows the same pattern as the audio check, using the camera dialog id.
            OkDialogModel.GetOrCreate(CameraPermissionWarningDialogID).Show("Warning", "Camera permission is not granted. These can be configured in Settings.", null);

            return false;
        }
    }
}
