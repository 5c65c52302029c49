/*
 * Reports notification, audio and camera permission states; each is a nullable bool, so a third
 * state besides granted and denied exists.
 */
namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    public interface IPermissionProvider
    {
        bool? NotificationPermissionGranted { get; }
        bool? AudioPermissionGranted { get; }
        bool? CameraPermissionGranted { get; }
    }
}
