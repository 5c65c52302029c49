// Stand-in for the Twilio Video SDK classes that the video binding (Calmemex, namespace LorlaRio) names
// but does not hold: Video, Room, ConnectOptions, participants, tracks, publications, the camera
// capturer and VideoView. A plain calling service with no media: connecting reports the room
// connected through its listener, disconnecting reports it disconnected; the local participant
// keeps the tracks published to it and reports each publication; no remote party joins. Listener
// calls are posted to the UI thread, as the SDK delivers them there. Compiled into the Calmemex
// assembly.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Xamarin.Essentials;

namespace LorlaRio
{
    /// <summary>
    /// Connect builds a Room from the options' room name and posts the connected report to the main
    /// thread, so the listener hears of it only after Connect has returned. Unlike the SDK, this
    /// stub ignores the access token and the network-quality and dominant-speaker settings, and
    /// connecting never fails. A Disconnect made before that post runs suppresses the connected
    /// report.
    /// </summary>
    public static class Video
    {
        public static Room Connect(Context context, ConnectOptions connectOptions, Room.IListener roomListener)
        {
            var room = new Room(connectOptions.RoomName, roomListener);
            MainThread.Post(room.OnConnected);
            return room;
        }
    }

    public class ConnectOptions
    {
        ConnectOptions(string roomName) { RoomName = roomName; }

        public string RoomName { get; }

        public class Builder
        {
            string roomName;

            public Builder(string accessToken) { }

            public Builder RoomName(string roomName) { this.roomName = roomName; return this; }
            public Builder EnableNetworkQuality(bool enable) => this;
            public Builder NetworkQualityConfiguration(NetworkQualityConfiguration configuration) => this;
            public Builder EnableDominantSpeaker(bool enable) => this;
            public ConnectOptions Build() => new ConnectOptions(roomName);
        }
    }

    public class NetworkQualityConfiguration
    {
        public NetworkQualityConfiguration(NetworkQualityVerbosity local, NetworkQualityVerbosity remote) { }
    }

    public enum NetworkQualityVerbosity
    {
        NetworkQualityVerbosityMinimal,
    }

    public sealed class NetworkQualityLevel : Java.Lang.Object
    {
        readonly string name;

        NetworkQualityLevel(string name) { this.name = name; }

        public static NetworkQualityLevel NetworkQualityLevelUnknown { get; } = new NetworkQualityLevel("NETWORK_QUALITY_LEVEL_UNKNOWN");
        public static NetworkQualityLevel NetworkQualityLevelZero { get; } = new NetworkQualityLevel("NETWORK_QUALITY_LEVEL_ZERO");
        public static NetworkQualityLevel NetworkQualityLevelOne { get; } = new NetworkQualityLevel("NETWORK_QUALITY_LEVEL_ONE");
        public static NetworkQualityLevel NetworkQualityLevelTwo { get; } = new NetworkQualityLevel("NETWORK_QUALITY_LEVEL_TWO");
        public static NetworkQualityLevel NetworkQualityLevelThree { get; } = new NetworkQualityLevel("NETWORK_QUALITY_LEVEL_THREE");
        public static NetworkQualityLevel NetworkQualityLevelFour { get; } = new NetworkQualityLevel("NETWORK_QUALITY_LEVEL_FOUR");
        public static NetworkQualityLevel NetworkQualityLevelFive { get; } = new NetworkQualityLevel("NETWORK_QUALITY_LEVEL_FIVE");

        public override string ToString() => name;
    }

    public class TwilioException : Java.Lang.Exception
    {
        /// <summary>
        /// Never set, so it is always 0 in this stub, whereas the SDK's exception carries the
        /// Twilio error code.
        /// </summary>
        public int Code { get; }
    }

    /// <summary>A room the stand-in service connected to: the local participant alone, until disconnected.</summary>
    public class Room : Java.Lang.Object
    {
        readonly IListener listener;
        bool disconnected;

        internal Room(string name, IListener listener)
        {
            Name = name;
            this.listener = listener;
            LocalParticipant = new PlainLocalParticipant();
        }

        public string Name { get; }
        public LocalParticipant LocalParticipant { get; }
        public IList<RemoteParticipant> RemoteParticipants { get; } = new List<RemoteParticipant>();
        /// <summary>
        /// Always null in this stub, whereas the SDK names the loudest remote participant when
        /// dominant-speaker detection is enabled.
        /// </summary>
        public RemoteParticipant DominantSpeaker => null;

        internal void OnConnected()
        {
            if (!disconnected)
                listener?.OnConnected(this);
        }

        public void Disconnect()
        {
            if (disconnected)
                return;
            disconnected = true;
            MainThread.Post(() => listener?.OnDisconnected(this, null));
        }

        public interface IListener : IJavaObject
        {
            void OnConnected(Room p0);
            void OnConnectFailure(Room p0, TwilioException p1);
            void OnDisconnected(Room p0, TwilioException p1);
            void OnParticipantConnected(Room p0, RemoteParticipant p1);
            void OnParticipantDisconnected(Room p0, RemoteParticipant p1);
            void OnRecordingStarted(Room p0);
            void OnRecordingStopped(Room p0);
            void OnReconnected(Room p0);
            void OnReconnecting(Room p0, TwilioException p1);
            void OnDominantSpeakerChanged(Room room, RemoteParticipant remoteParticipant);
        }
    }

    /// <summary>The local participant of a stand-in room: keeps its published tracks and reports each publication.</summary>
    sealed class PlainLocalParticipant : LocalParticipant
    {
        readonly List<LocalAudioTrackPublication> audio = new List<LocalAudioTrackPublication>();
        readonly List<LocalVideoTrackPublication> video = new List<LocalVideoTrackPublication>();
        IListener listener;

        public PlainLocalParticipant() : base(JNIEnv.StartCreateInstance("com/twilio/video/LocalParticipant", "()V"), JniHandleOwnership.TransferLocalRef) { }

        /// <summary>
        /// A fixed identity in this stub; in the SDK it is the identity granted by the access
        /// token.
        /// </summary>
        public override string Identity => "local";
        /// <summary>
        /// Always level five in this stub, whereas the SDK reports the measured network quality.
        /// </summary>
        public override NetworkQualityLevel NetworkQualityLevel => NetworkQualityLevel.NetworkQualityLevelFive;
        public override IList<LocalAudioTrackPublication> LocalAudioTracks => audio.ToList();
        public override IList<LocalVideoTrackPublication> LocalVideoTracks => video.ToList();

        public override void SetListener(IListener listener) => this.listener = listener;

        public override bool PublishTrack(LocalAudioTrack localAudioTrack)
        {
            if (audio.Any(p => p.LocalAudioTrack == localAudioTrack))
                return false;
            var publication = new LocalAudioTrackPublication(localAudioTrack);
            audio.Add(publication);
            MainThread.Post(() => listener?.OnAudioTrackPublished(this, publication));
            return true;
        }

        public override bool PublishTrack(LocalVideoTrack localVideoTrack)
        {
            if (video.Any(p => p.LocalVideoTrack == localVideoTrack))
                return false;
            var publication = new LocalVideoTrackPublication(localVideoTrack);
            video.Add(publication);
            MainThread.Post(() => listener?.OnVideoTrackPublished(this, publication));
            return true;
        }

        public override bool UnpublishTrack(LocalAudioTrack localAudioTrack) => audio.RemoveAll(p => p.LocalAudioTrack == localAudioTrack) > 0;
        public override bool UnpublishTrack(LocalVideoTrack localVideoTrack) => video.RemoveAll(p => p.LocalVideoTrack == localVideoTrack) > 0;
    }

    public class RemoteParticipant : Java.Lang.Object
    {
        public string Identity { get; }
        public NetworkQualityLevel NetworkQualityLevel => NetworkQualityLevel.NetworkQualityLevelUnknown;
        public IList<IAudioTrackPublication> AudioTracks { get; } = new List<IAudioTrackPublication>();
        public IList<RemoteAudioTrackPublication> RemoteAudioTracks { get; } = new List<RemoteAudioTrackPublication>();
        public IList<RemoteVideoTrackPublication> RemoteVideoTracks { get; } = new List<RemoteVideoTrackPublication>();

        /// <summary>
        /// The listener is dropped, so no remote track event ever reaches it, unlike the SDK, which
        /// delivers those events to it.
        /// </summary>
        public void SetListener(IListener listener) { }

        public interface IListener : IJavaObject
        {
            void OnAudioTrackPublished(RemoteParticipant p0, RemoteAudioTrackPublication p1);
            void OnAudioTrackUnpublished(RemoteParticipant p0, RemoteAudioTrackPublication p1);
            void OnAudioTrackSubscribed(RemoteParticipant p0, RemoteAudioTrackPublication p1, RemoteAudioTrack p2);
            void OnAudioTrackSubscriptionFailed(RemoteParticipant p0, RemoteAudioTrackPublication p1, TwilioException p2);
            void OnAudioTrackUnsubscribed(RemoteParticipant p0, RemoteAudioTrackPublication p1, RemoteAudioTrack p2);
            void OnAudioTrackEnabled(RemoteParticipant p0, RemoteAudioTrackPublication p1);
            void OnAudioTrackDisabled(RemoteParticipant p0, RemoteAudioTrackPublication p1);
            void OnVideoTrackPublished(RemoteParticipant p0, RemoteVideoTrackPublication p1);
            void OnVideoTrackUnpublished(RemoteParticipant p0, RemoteVideoTrackPublication p1);
            void OnVideoTrackSubscribed(RemoteParticipant p0, RemoteVideoTrackPublication p1, RemoteVideoTrack p2);
            void OnVideoTrackSubscriptionFailed(RemoteParticipant p0, RemoteVideoTrackPublication p1, TwilioException p2);
            void OnVideoTrackUnsubscribed(RemoteParticipant p0, RemoteVideoTrackPublication p1, RemoteVideoTrack p2);
            void OnDataTrackPublished(RemoteParticipant p0, RemoteDataTrackPublication p1);
            void OnDataTrackUnpublished(RemoteParticipant p0, RemoteDataTrackPublication p1);
            void OnDataTrackSubscribed(RemoteParticipant p0, RemoteDataTrackPublication p1, RemoteDataTrack p2);
            void OnDataTrackSubscriptionFailed(RemoteParticipant p0, RemoteDataTrackPublication p1, TwilioException p2);
            void OnDataTrackUnsubscribed(RemoteParticipant p0, RemoteDataTrackPublication p1, RemoteDataTrack p2);
        }
    }

    /// <summary>A track: on or off; no media flows.</summary>
    public abstract class AudioTrack : Java.Lang.Object, ITrack
    {
        public bool IsEnabled { get; protected set; } = true;
        public string Name => GetType().Name;
    }

    /// <summary>A video track and the views it would render to.</summary>
    public abstract class VideoTrack : Java.Lang.Object, ITrack
    {
        readonly List<IVideoRenderer> renderers = new List<IVideoRenderer>();

        public bool IsEnabled { get; protected set; } = true;
        public string Name => GetType().Name;
        public IList<IVideoRenderer> Renderers => renderers.ToList();

        public void AddRenderer(IVideoRenderer renderer) => renderers.Add(renderer);
        public void RemoveRenderer(IVideoRenderer renderer) => renderers.Remove(renderer);
    }

    public abstract class DataTrack : Java.Lang.Object
    {
    }

    public class LocalAudioTrack : AudioTrack
    {
        public static LocalAudioTrack Create(Context context, bool enabled) => new LocalAudioTrack { IsEnabled = enabled };

        public bool Enable(bool enable) => IsEnabled = enable;
        public void Release() => IsEnabled = false;
    }

    public class LocalVideoTrack : VideoTrack
    {
        /// <summary>
        /// The capturer is ignored, so no frames are ever captured, whereas the SDK starts capture
        /// on it when the track is created.
        /// </summary>
        public static LocalVideoTrack Create(Context context, bool enabled, IVideoCapturer videoCapturer) => new LocalVideoTrack { IsEnabled = enabled };

        public bool Enable(bool enable) => IsEnabled = enable;
        public void Release() => IsEnabled = false;
    }

    public class LocalDataTrack : DataTrack
    {
    }

    public class RemoteAudioTrack : AudioTrack
    {
    }

    public class RemoteVideoTrack : VideoTrack
    {
    }

    public class RemoteDataTrack : DataTrack
    {
    }

    public class LocalAudioTrackPublication : Java.Lang.Object
    {
        internal LocalAudioTrackPublication(LocalAudioTrack track) { LocalAudioTrack = track; }

        public LocalAudioTrack LocalAudioTrack { get; }
    }

    public class LocalVideoTrackPublication : Java.Lang.Object
    {
        internal LocalVideoTrackPublication(LocalVideoTrack track) { LocalVideoTrack = track; }

        public LocalVideoTrack LocalVideoTrack { get; }
    }

    public class LocalDataTrackPublication : Java.Lang.Object
    {
    }

    public class RemoteAudioTrackPublication : Java.Lang.Object
    {
        public RemoteAudioTrack RemoteAudioTrack => null;
    }

    public class RemoteVideoTrackPublication : Java.Lang.Object
    {
        public RemoteVideoTrack RemoteVideoTrack => null;
    }

    public class RemoteDataTrackPublication : Java.Lang.Object
    {
    }

    public class LocalTrackPublicationOptions : Java.Lang.Object
    {
    }

    public class VideoFormat : Java.Lang.Object
    {
    }

    public class AspectRatio : Java.Lang.Object
    {
    }

    public class EncodingParameters : Java.Lang.Object
    {
    }

    public class I420Frame : Java.Lang.Object
    {
    }

    public class VideoFrame : Java.Lang.Object
    {
    }

    public class StatsReport : Java.Lang.Object
    {
    }

    /// <summary>The phone's camera as a video source: one format, switching between front and back.</summary>
    public class CameraCapturer : Java.Lang.Object, IVideoCapturer
    {
        public CameraCapturer(Context context, CameraSource cameraSource) { Source = cameraSource; }

        public CameraSource Source { get; private set; }
        public bool IsScreencast => false;
        public IList<VideoFormat> SupportedFormats { get; } = new List<VideoFormat> { new VideoFormat() };

        /// <summary>
        /// Always true in this stub, whereas the SDK checks whether the device has a camera facing
        /// that way.
        /// </summary>
        public static bool IsSourceAvailable(CameraSource source) => true;

        public void SwitchCamera() => Source = Source == CameraSource.FrontCamera ? CameraSource.BackCamera : CameraSource.FrontCamera;
        /// <summary>
        /// Does nothing, so the listener never receives frames, unlike the SDK's capturer.
        /// </summary>
        public void StartCapture(VideoFormat p0, IVideoCapturerListener p1) { }
        public void StopCapture() { }

        public enum CameraSource
        {
            FrontCamera,
            BackCamera,
        }
    }

    public enum VideoScaleType
    {
        AspectFit,
        AspectFill,
    }

    /// <summary>A view showing a video track: it keeps its scale type and mirroring; nothing is drawn.</summary>
    [Register("com/twilio/video/VideoView", DoNotGenerateAcw = true)]
    public class VideoView : FrameLayout, IVideoRenderer
    {
        public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public VideoScaleType VideoScaleType { get; set; }
        public bool Mirror { get; private set; }

        public void SetMirror(bool mirror) => Mirror = mirror;
        public void RenderFrame(I420Frame p0) { }
    }
}

namespace Twilio.Video
{
    /// <summary>The SDK's own namespace, which the app still names in a `using`; nothing is taken from it.</summary>
    static class NamespaceMarker
    {
    }
}
