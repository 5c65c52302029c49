// Stand-in for Android.Hardware: the phone has a back camera (0) and a front camera (1); camera
// parameter and capture request types exist for the video binding's signatures.
using System;

namespace Android.Hardware
{
    public enum CameraFacing
    {
        Back = 0,
        Front = 1,
    }

    public class Camera : Java.Lang.Object
    {
        public static int NumberOfCameras => 2;

        public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo)
        {
            cameraInfo.Facing = cameraId == 1 ? CameraFacing.Front : CameraFacing.Back;
            cameraInfo.Orientation = cameraId == 1 ? 270 : 90;
        }

        public class CameraInfo : Java.Lang.Object
        {
            public CameraFacing Facing { get; set; }
            public int Orientation { get; set; }
        }

        public class Parameters : Java.Lang.Object
        {
        }
    }
}

namespace Android.Hardware.Camera2
{
    public class CaptureRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
        }
    }
}
