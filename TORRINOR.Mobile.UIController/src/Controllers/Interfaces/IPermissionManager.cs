/*
 * Checks three permissions; PermissionManager returns null when the provider has no answer yet.
 */
namespace TORRINOR.Mobile.UIController.Controllers.Interfaces
{
    public interface IPermissionManager
    {
        bool? CheckNotificationPermission();
        bool? CheckAudioPermission();
        bool? CheckCameraPermission();
    }
}
