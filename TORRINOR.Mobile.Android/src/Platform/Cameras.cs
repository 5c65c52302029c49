/*
 * Reports how many cameras the device has, whether it has a front- or back-facing one, and a
 * camera's sensor orientation, all through the legacy Android Camera API. Each lookup walks camera
 * indices and fills one reused CameraInfo through GetCameraInfo.
 */
using Android.Hardware;

namespace TORRINOR.Mobile.Android.Platform
{
    public class Cameras
    {
        public static int Count()
        {
            return Camera.NumberOfCameras;
        }

        public static bool HasFrontCamera()
        {
            return HasCamera(CameraFacing.Front);
        }

        public static bool HasBackCamera()
        {
            return HasCamera(CameraFacing.Back);
        }

        /// <summary>
        /// Stops at the first index whose facing matches; with zero cameras the loop never runs and
        /// the result is false.
        /// </summary>
        static bool HasCamera(CameraFacing facing)
        {
            var count = Camera.NumberOfCameras;
            var info = new Camera.CameraInfo();
            for (var i = 0; i < count; i++)
            {
                Camera.GetCameraInfo(i, info);
                if (info.Facing == facing)
                {
                    return true;
                }
            }

            return false;
        }

        public static int GetCameraRotation()
        {
            var count = Camera.NumberOfCameras;
            var info = new Camera.CameraInfo();
            // Scans from the highest index down and breaks at the first front-facing camera, so
            // that camera's orientation is returned. With no front camera, info still holds index
            // 0, the last one read.
            for (var i = count - 1; i >= 0; i--)
            {
                Camera.GetCameraInfo(i, info);
                if (info.Facing == CameraFacing.Front)
                {
                    break;
                }
            }

            return info.Orientation;
        }
    }
}
