/*
 * Wraps one remote call participant's RemoteParticipant, registers itself as that object's
 * listener, and mirrors the participant's state onto the IVideoParticipantView instances attached
 * to it. Property setters for image, name, role and dominant speaker push a new value to the
 * attached views only when it differs from the stored one. The listener callbacks arrive from the
 * SDK and log the event. They then post their view work to the main thread: audio events recompute
 * the muted state, video events toggle privacy mode, and quality changes push the mapped 0–5
 * level. Views join and leave through AddVideoView and RemoveVideoView, which call back into each
 * view's SetParticipant.
 */
using Java.Lang;
using System.Collections.Generic;
using System;
using System.Linq;
using LorlaRio;
using TORRINOR.Mobile.Android.Screens.CurrentCall.Interfaces;
using TORRINOR.Mobile.Domain.Models.CurrentCall;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using TORRINOR.Mobile.Infrastructure.Common.Log;

namespace TORRINOR.Mobile.Android.Screens.CurrentCall
{
    public class BLRemoteParticipant : Java.Lang.Object, IBLParticipant, RemoteParticipant.IListener
    {
        /// <summary>
        /// Backing fields for the properties below; each setter compares against its field first,
        /// so assigning the same value again causes no view updates.
        /// </summary>
        private string _imageUrl;
        private string _name;
        private string _role;
        private bool _dominantSpeaker;
        
        /// <summary>
        /// Views currently showing this participant. AddVideoView and RemoveVideoView keep it free
        /// of duplicates, and the listener callbacks iterate it when their main-thread work runs.
        /// </summary>
        public IList<IVideoParticipantView> VideoViews { get; } = new List<IVideoParticipantView>();
        public RemoteParticipant TwilioParticipant { get; }
        public string Identity { get; }
        /// <summary>
        /// Null until SetNorlaroThirdPartyParticipantData runs; while null, the mute and remove
        /// actions report unavailable.
        /// </summary>
        public int? ThirdPartyParticipantId { get; private set; }
        /// <summary>
        /// Remote video is never mirrored; LargeVideoParticipantView passes this value to
        /// VideoView.SetMirror.
        /// </summary>
        public bool MirrorMode => false;

        public string ImageUrl {
            get => _imageUrl;
            set
            {
                // Skipping an unchanged URL avoids reloading the same image into every view;
                // unlike the setters below, this reaches every attached view through the
                // interface.
                if (_imageUrl == value) return;
                _imageUrl = value;
                foreach (var videoView in VideoViews)
                {
                    videoView.SetImageUrl(_imageUrl);
                }
            }
        }

        public string Name {
            get => _name;
            set
            {
                if (_name == value) return;
                _name = value;
                // Only concrete VideoParticipantView instances expose Name, so other
                // IVideoParticipantView implementations such as LargeVideoParticipantView are
                // skipped.
                foreach (var videoView in VideoViews.Where(x => x is VideoParticipantView).Cast<VideoParticipantView>())
                {
                    videoView.Name = _name;
                }
            }
        }

        public string Role {
            get => _role;
            set
            {
                if (_role == value) return;
                _role = value;
                foreach (var videoView in VideoViews.Where(x => x is VideoParticipantView).Cast<VideoParticipantView>())
                {
                    videoView.Role = _role;
                }
            }
        }

        public bool DominantSpeaker {
            get => _dominantSpeaker;
            set
            {
                if (_dominantSpeaker == value) return;
                _dominantSpeaker = value;
                foreach (var videoView in VideoViews.Where(x => x is VideoParticipantView).Cast<VideoParticipantView>())
                {
                    videoView.DominantSpeaker = _dominantSpeaker;
                }
            }
        }

        /// <summary>
        /// Both flags read false when there is no track, so a participant with no audio is shown as
        /// muted and one with no video is put in privacy mode.
        /// </summary>
        public bool VideoEnabled => VideoTrack?.IsEnabled ?? false;
        public bool AudioEnabled => AudioTrack?.IsEnabled ?? false;

        public VideoTrack VideoTrack {
            get {
                // Uses only the first video publication; returns null when the list is null or
                // empty, and callers treat null as video off.
                return (TwilioParticipant.RemoteVideoTracks != null && TwilioParticipant.RemoteVideoTracks.Count > 0)
                    ? TwilioParticipant.RemoteVideoTracks[0].RemoteVideoTrack : null;
            }
        }

        public AudioTrack AudioTrack {
            get {
                // Same first-publication rule as VideoTrack, applied to audio.
                return (TwilioParticipant.RemoteAudioTracks != null && TwilioParticipant.AudioTracks.Count > 0)
                    ? TwilioParticipant.RemoteAudioTracks[0].RemoteAudioTrack : null;
            }
        }

        public bool PinActionAvailable => true;

        /// <summary>
        /// A null audio track still counts as mutable; only a track known to be disabled hides the
        /// action. For example, id 7 with a disabled track gives false, and id 7 with no track
        /// gives true.
        /// </summary>
        public bool MuteActionAvailable => ThirdPartyParticipantId.HasValue && (AudioTrack == null || AudioTrack.IsEnabled);

        public bool RemoveActionAvailable => ThirdPartyParticipantId.HasValue;

        /// <summary>
        /// Maps the SDK level onto 0–5. A missing participant, an unknown level and level five all
        /// give 5. LargeVideoParticipantView shows its warning only at 0, so unknown quality never
        /// triggers it.
        /// </summary>
        public int NetworkQuality {
            get {
                if (TwilioParticipant == null) return 5;
                var level = TwilioParticipant.NetworkQualityLevel;
                if (level == NetworkQualityLevel.NetworkQualityLevelUnknown) return 5;
                if (level == NetworkQualityLevel.NetworkQualityLevelZero) return 0;
                if (level == NetworkQualityLevel.NetworkQualityLevelOne) return 1;
                if (level == NetworkQualityLevel.NetworkQualityLevelTwo) return 2;
                if (level == NetworkQualityLevel.NetworkQualityLevelThree) return 3;
                if (level == NetworkQualityLevel.NetworkQualityLevelFour) return 4;
                return 5;
            }
        }

        /// <summary>
        /// Raised on the main thread from OnVideoTrackPublished, carrying the SDK participant and
        /// the new publication.
        /// </summary>
        public event EventHandler<(RemoteParticipant, RemoteVideoTrackPublication)> PublishedVideoTrackEvent;

        /// <summary>
        /// Runtime constructor for wrapping an existing Java object; it sets neither
        /// TwilioParticipant nor the listener, which is why NetworkQuality checks for a null
        /// participant.
        /// </summary>
        public BLRemoteParticipant(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        /// <summary>
        /// Registering as listener routes every callback below to this instance; Identity is copied
        /// once here and never refreshed.
        /// </summary>
        public BLRemoteParticipant(RemoteParticipant twilioParticipant)
        {
            TwilioParticipant = twilioParticipant;
            Identity = TwilioParticipant.Identity;
            TwilioParticipant.SetListener(this);
        }

        /// <summary>
        /// Assigning Name pushes the name to the attached views; the id then enables the mute and
        /// remove actions.
        /// </summary>
        public void SetNorlaroThirdPartyParticipantData(ThirdPartyParticipant participant)
        {
            Name = participant.Name;
            ThirdPartyParticipantId = participant.ParticipantId;
        }

        /// <summary>
        /// SetParticipant(this) is called even when the view is already listed;
        /// LargeVideoParticipantView.SetParticipant returns at once for the same participant, and
        /// otherwise detaches the view from its previous participant.
        /// </summary>
        public void AddVideoView(IVideoParticipantView videoView)
        {
            if (!VideoViews.Contains(videoView))
            {
                VideoViews.Add(videoView);
            }
            videoView.SetParticipant(this);
        }

        public void RemoveVideoView(IVideoParticipantView videoView)
        {
            // The view is removed from the list before SetParticipant(null). When the view calls
            // back into RemoveVideoView, it therefore finds nothing to remove, and the recursion
            // stops.
            if (VideoViews.Contains(videoView))
            {
                VideoViews.Remove(videoView);
                videoView.SetParticipant(null);
            }
        }

        /// <summary>
        /// Every audio callback follows one pattern: log, then on the main thread set each view's
        /// muted flag from AudioEnabled read when the posted action runs, not from the event
        /// arguments.
        /// </summary>
        public void OnAudioTrackUnsubscribed(RemoteParticipant p0, RemoteAudioTrackPublication p1, RemoteAudioTrack p2)
        {
            LogHelper.Call(
                nameof(BLRemoteParticipant),
                nameof(OnAudioTrackUnsubscribed),
                "RemoteParticipant: " + p0.Identity);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                foreach (var videoView in VideoViews.Where(x => x is VideoParticipantView).Cast<VideoParticipantView>())
                {
                    videoView.SetMuted(!AudioEnabled);
                }
            });
        }

        public void OnAudioTrackSubscriptionFailed(RemoteParticipant p0, RemoteAudioTrackPublication p1, TwilioException p2)
        {
            // The exception may be null, so its code and message are read with null-conditional
            // access.
            LogHelper.Call(
                nameof(BLRemoteParticipant),
                nameof(OnAudioTrackSubscriptionFailed),
                string.Format("RemoteParticipant: {0}, TwilioException.Code: {1}, TwilioException.Message: {2}",
                    p0.Identity, p2?.Code, p2?.Message));

            // A failed subscription still refreshes the muted state; with no enabled track,
            // AudioEnabled is false and views show muted.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                foreach (var videoView in VideoViews.Where(x => x is VideoParticipantView).Cast<VideoParticipantView>())
                {
                    videoView.SetMuted(!AudioEnabled);
                }
            });
        }

        public void OnAudioTrackSubscribed(RemoteParticipant p0, RemoteAudioTrackPublication p1, RemoteAudioTrack p2)
        {
            LogHelper.Call(
                nameof(BLRemoteParticipant),
                nameof(OnAudioTrackSubscribed),
                "RemoteParticipant: " + p0.Identity);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                foreach (var videoView in VideoViews.Where(x => x is VideoParticipantView).Cast<VideoParticipantView>())
                {
                    videoView.SetMuted(!AudioEnabled);
                }
            });
        }

        public void OnAudioTrackUnpublished(RemoteParticipant p0, RemoteAudioTrackPublication p1)
        {
            LogHelper.Call(
                nameof(BLRemoteParticipant),
                nameof(OnAudioTrackUnpublished),
                "RemoteParticipant: " + p0.Identity);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                foreach (var videoView in VideoViews.Where(x => x is VideoParticipantView).Cast<VideoParticipantView>())
                {
                    videoView.SetMuted(!AudioEnabled);
                }
            });
        }

        public void OnAudioTrackPublished(RemoteParticipant p0, RemoteAudioTrackPublication p1)
        {
            LogHelper.Call(
                nameof(BLRemoteParticipant),
                nameof(OnAudioTrackPublished),
                "RemoteParticipant: " + p0.Identity);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                foreach (var videoView in VideoViews.Where(x => x is VideoParticipantView).Cast<VideoParticipantView>())
                {
                    videoView.SetMuted(!AudioEnabled);
                }
            });
        }

        public void OnAudioTrackEnabled(RemoteParticipant p0, RemoteAudioTrackPublication p1)
        {
            LogHelper.Call(
                nameof(BLRemoteParticipant),
                nameof(OnAudioTrackEnabled),
                "RemoteParticipant: " + p0.Identity);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                foreach (var videoView in VideoViews.Where(x => x is VideoParticipantView).Cast<VideoParticipantView>())
                {
                    videoView.SetMuted(!AudioEnabled);
                }
            });
        }

        public void OnAudioTrackDisabled(RemoteParticipant p0, RemoteAudioTrackPublication p1)
        {
            LogHelper.Call(
                nameof(BLRemoteParticipant),
                nameof(OnAudioTrackDisabled),
                "RemoteParticipant: " + p0.Identity);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                foreach (var videoView in VideoViews.Where(x => x is VideoParticipantView).Cast<VideoParticipantView>())
                {
                    videoView.SetMuted(!AudioEnabled);
                }
            });
        }

        /// <summary>
        /// Data tracks carry nothing this class displays, so these callbacks do nothing.
        /// </summary>
        public void OnDataTrackPublished(RemoteParticipant p0, RemoteDataTrackPublication p1)
        {
        }

        public void OnDataTrackUnpublished(RemoteParticipant p0, RemoteDataTrackPublication p1)
        {
        }

        public void OnDataTrackSubscribed(RemoteParticipant p0, RemoteDataTrackPublication p1, RemoteDataTrack p2)
        {
        }

        public void OnDataTrackUnsubscribed(RemoteParticipant p0, RemoteDataTrackPublication p1, RemoteDataTrack p2)
        {
        }

        public void OnDataTrackSubscriptionFailed(RemoteParticipant p0, RemoteDataTrackPublication p1, TwilioException p2)
        {
        }

        public void OnVideoTrackPublished(RemoteParticipant p0, RemoteVideoTrackPublication p1)
        {
            LogHelper.Call(
                nameof(BLRemoteParticipant),
                nameof(OnVideoTrackPublished),
                "RemoteParticipant: " + p0.Identity);

            // Raised on the main thread so that handlers may touch views directly.
            MainThread.BeginInvokeOnMainThread(() => {
                PublishedVideoTrackEvent?.Invoke(this, (p0, p1));
            });
        }

        public void OnVideoTrackUnpublished(RemoteParticipant p0, RemoteVideoTrackPublication p1)
        {
            LogHelper.Call(
                nameof(BLRemoteParticipant),
                nameof(OnVideoTrackUnpublished),
                "RemoteParticipant: " + p0.Identity);
        }

        public void OnVideoTrackSubscribed(RemoteParticipant p0, RemoteVideoTrackPublication p1, RemoteVideoTrack p2)
        {
            LogHelper.Call(
                nameof(BLRemoteParticipant),
                nameof(OnVideoTrackSubscribed),
                "RemoteParticipant: " + p0.Identity);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Privacy mode follows the subscribed track's enabled flag; a null track leaves
                // the views unchanged.
                if(p2 != null)
                {
                    foreach (var videoView in VideoViews)
                    {
                        videoView.SetPrivacyMode(!p2.IsEnabled);
                    }
                }
            });
        }

        public void OnVideoTrackUnsubscribed(RemoteParticipant p0, RemoteVideoTrackPublication p1, RemoteVideoTrack p2)
        {
            LogHelper.Call(
                nameof(BLRemoteParticipant),
                nameof(OnVideoTrackSubscribed),
                "RemoteParticipant: " + p0.Identity);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Losing the subscription forces privacy mode whatever the track's last enabled
                // state was.
                foreach (var videoView in VideoViews)
                {
                    videoView.SetPrivacyMode(true);
                }
            });
        }

        public void OnVideoTrackSubscriptionFailed(RemoteParticipant p0, RemoteVideoTrackPublication p1, TwilioException p2)
        {
            LogHelper.Call(
                nameof(BLRemoteParticipant),
                nameof(OnVideoTrackSubscriptionFailed),
                string.Format("RemoteParticipant: {0}, TwilioException.Code: {1}, TwilioException.Message: {2}",
                    p0.Identity, p2?.Code, p2?.Message));

            // A failed subscription is treated like an unsubscribed track: views hide the video
            // and show the privacy overlay.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                foreach (var videoView in VideoViews)
                {
                    videoView.SetPrivacyMode(true);
                }
            });
        }

        public void OnVideoTrackEnabled(RemoteParticipant p0, RemoteVideoTrackPublication p1)
        {
            LogHelper.Call(
                nameof(BLRemoteParticipant),
                nameof(OnVideoTrackEnabled),
                "RemoteParticipant: " + p0.Identity);

            // Turning privacy off lets a view such as LargeVideoParticipantView show its video
            // view and attach itself as a renderer again.
            MainThread.BeginInvokeOnMainThread(() => {
                foreach (var videoView in VideoViews)
                {
                    videoView.SetPrivacyMode(false);
                }
            });
        }

        public void OnVideoTrackDisabled(RemoteParticipant p0, RemoteVideoTrackPublication p1)
        {
            LogHelper.Call(
                nameof(BLRemoteParticipant),
                nameof(OnVideoTrackDisabled),
                "RemoteParticipant: " + p0.Identity);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                foreach (var videoView in VideoViews)
                {
                    videoView.SetPrivacyMode(true);
                }
            });
        }

        public void OnNetworkQualityLevelChanged(RemoteParticipant remoteParticipant, NetworkQualityLevel networkQualityLevel)
        {
            // The level argument is ignored; NetworkQuality is read from the wrapped participant
            // when the posted action runs, so views get the level current at that moment.
            MainThread.BeginInvokeOnMainThread(() => {
                foreach (var videoView in VideoViews)
                {
                    videoView.SetNetworkQuality(NetworkQuality);
                }
            });
        }
    }
}
