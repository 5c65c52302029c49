// Stand-in for the WebRTC classes (tvi.webrtc) that the video binding's interfaces name in their
// signatures (namespace Calmemex.Webrtc). Nothing calls into them: they are plain types.
using System;
using Android.Runtime;

namespace Calmemex.Webrtc
{
    public partial class PeerConnection
    {
        /// <summary>
        /// Empty here, so none of the state values that the WebRTC library defines on
        /// PeerConnection's state types exist on these classes.
        /// </summary>
        public sealed class IceConnectionState : Java.Lang.Object { }
        public sealed class IceGatheringState : Java.Lang.Object { }
        public sealed class SignalingState : Java.Lang.Object { }
    }

    public interface IVideoDecoder : IJavaObject { }

    public sealed class VideoCodecStatus : Java.Lang.Object { }
    public class VideoFrame : Java.Lang.Object { }
    public class MediaStream : Java.Lang.Object { }
    public class VideoCodecInfo : Java.Lang.Object { }
    public class IceCandidate : Java.Lang.Object { }
    public class VideoEncoderSettings : Java.Lang.Object { }
    public class VideoEncoderScalingSettings : Java.Lang.Object { }
    public class VideoEncoderEncodeInfo : Java.Lang.Object { }
    public class VideoEncoderCodecSpecificInfo : Java.Lang.Object { }
    public class VideoEncoderBitrateAllocation : Java.Lang.Object { }
    public class SurfaceTextureHelper : Java.Lang.Object { }
    public class StatsReport : Java.Lang.Object { }
    public class SessionDescription : Java.Lang.Object { }
    public class RtpReceiver : Java.Lang.Object { }
    public class RTCStatsReport : Java.Lang.Object { }
    public class EncodedImage : Java.Lang.Object { }
    public class DataChannel : Java.Lang.Object { }
}
