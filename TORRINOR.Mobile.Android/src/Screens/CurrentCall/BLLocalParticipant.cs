/*
 * Adapts the call SDK's local participant to the IBLParticipant shape that the call screen uses,
 * and keeps a list of attached participant views in step with it. Setters for name, image, mirror,
 * video and audio push each change to the attached views. The video and audio setters switch the
 * SDK track first, then show privacy mode or the mute icon from the track's resulting state. The
 * constructor registers this object as the participant's listener, so publish and network-quality
 * callbacks land here and are posted to the main thread before they touch views. AddVideoView
 * calls SetParticipant on the view, and a view's SetParticipant calls RemoveVideoView on its
 * previous participant, so each view stays linked to at most one participant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using TORRINOR.Mobile.Android.Screens.CurrentCall.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using LorlaRio;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Android.Screens.CurrentCall
{
    public class BLLocalParticipant : Java.Lang.Object, IBLParticipant, LocalParticipant.IListener
    {
        /// <summary>
        /// Taken only in PrepareLocalVideo, around reading the video track and updating views from
        /// it.
        /// </summary>
        private readonly object _mediaLock = new object();
        private string _imageUrl;
        private string _name;
        private bool _mirrorModel;
        private readonly LocalParticipant _twilioParticipant;

        public string Identity { get; }
        /// <summary>
        /// The local participant has no third-party id, so this is null.
        /// </summary>
        public int? ThirdPartyParticipantId => null;

        public bool MirrorMode
        {
            get => _mirrorModel;
            set
            {
                // The equality guard skips repeating SetMirror on every view when the value has
                // not changed.
                if (_mirrorModel == value)
                {
                    return;
                }

                _mirrorModel = value;
                foreach (IVideoParticipantView videoView in VideoViews)
                {
                    videoView.VideoView.SetMirror(_mirrorModel);
                }
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                {
                    return;
                }

                _name = value;
                // The Where filter is what stops the foreach cast from throwing
                // InvalidCastException on views of other IVideoParticipantView types, so only
                // VideoParticipantView tiles get the name.
                foreach (VideoParticipantView videoView in VideoViews.Where(x => x is VideoParticipantView))
                {
                    videoView.Name = _name;
                }
            }
        }

        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                if (_imageUrl == value)
                {
                    return;
                }

                _imageUrl = value;
                foreach (IVideoParticipantView videoView in VideoViews)
                {
                    videoView.SetImageUrl(_imageUrl);
                }
            }
        }

        public bool VideoEnabled
        {
            // Reads the first published local video track and reports false when there is no
            // participant or no track yet.
            get => LocalVideoTrack?.IsEnabled ?? false;
            set
            {
                // With no track published yet, the setter does nothing and the views keep their
                // state. PrepareLocalVideo applies privacy mode once OnVideoTrackPublished reports
                // the track.
                if (LocalVideoTrack != null)
                {
                    LocalVideoTrack.Enable(value);
                    foreach (IVideoParticipantView vpv in VideoViews)
                    {
                        // VideoEnabled is re-read after Enable, so the views show the state the
                        // track reports rather than the value that was requested.
                        vpv.SetPrivacyMode(!VideoEnabled);
                    }
                }
            }
        }

        public bool AudioEnabled
        {
            get => LocalAudioTrack?.IsEnabled ?? false;
            set
            {
                if (LocalAudioTrack != null)
                {
                    LocalAudioTrack.Enable(value);

                    // The cast filter is needed for the same reason as in Name. Only concrete
                    // tiles show the mute icon.
                    foreach (VideoParticipantView videoView in VideoViews.Where(x => x is VideoParticipantView))
                    {
                        videoView.SetMuted(!AudioEnabled);
                    }
                }
            }
        }

        /// <summary>
        /// Role and DominantSpeaker are never assigned, so they stay null and false. Views pick
        /// them up through SetParticipant.
        /// </summary>
        public string Role { get; }
        public bool DominantSpeaker { get; }
        public VideoTrack VideoTrack => LocalVideoTrack;
        /// <summary>
        /// Only the first publication's track is used, and the result is null until a track is
        /// published.
        /// </summary>
        public LocalVideoTrack LocalVideoTrack => _twilioParticipant?.LocalVideoTracks?.FirstOrDefault()?.LocalVideoTrack;
        public LocalAudioTrack LocalAudioTrack => _twilioParticipant?.LocalAudioTracks?.FirstOrDefault()?.LocalAudioTrack;
        /// <summary>
        /// These capability flags allow pinning the local tile but not muting or removing it.
        /// </summary>
        public bool PinActionAvailable => true;
        public bool MuteActionAvailable => false;
        public bool RemoveActionAvailable => false;
        public IList<IVideoParticipantView> VideoViews { get; } = new List<IVideoParticipantView>();

        public event EventHandler<(LocalParticipant participant, NetworkQualityLevel networkQualityLevel)> NetworkQualityLevelDidChange;

        /// <summary>
        /// Maps the SDK level to 0–5. A missing participant, an unknown level or an unmatched level
        /// all give 5, which SetNetworkQuality treats as good. For example, NetworkQualityLevelTwo
        /// gives 2, and the tile then shows the poor-connection banner.
        /// </summary>
        public int NetworkQuality
        {
            get
            {
                if (_twilioParticipant == null)
                {
                    return 5;
                }

                if (_twilioParticipant.NetworkQualityLevel == (NetworkQualityLevel.NetworkQualityLevelUnknown))
                {
                    return 5;
                }

                if (_twilioParticipant.NetworkQualityLevel == NetworkQualityLevel.NetworkQualityLevelZero)
                {
                    return 0;
                }

                if (_twilioParticipant.NetworkQualityLevel == NetworkQualityLevel.NetworkQualityLevelOne)
                {
                    return 1;
                }

                if (_twilioParticipant.NetworkQualityLevel == NetworkQualityLevel.NetworkQualityLevelTwo)
                {
                    return 2;
                }

                if (_twilioParticipant.NetworkQualityLevel == NetworkQualityLevel.NetworkQualityLevelThree)
                {
                    return 3;
                }

                if (_twilioParticipant.NetworkQualityLevel == NetworkQualityLevel.NetworkQualityLevelFour)
                {
                    return 4;
                }

                if (_twilioParticipant.NetworkQualityLevel == NetworkQualityLevel.NetworkQualityLevelFive)
                {
                    return 5;
                }

                return 5;
            }
        }

        /// <summary>
        /// This runtime wrapping constructor leaves _twilioParticipant and Identity null.
        /// NetworkQuality then returns 5, and both tracks are null.
        /// </summary>
        public BLLocalParticipant(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public BLLocalParticipant(LocalParticipant twilioParticipant, string name, string imageUrl)
        {
            _twilioParticipant = twilioParticipant;
            // twilioParticipant must not be null, because its Identity is read straight away.
            Identity = _twilioParticipant.Identity;
            // The Name and ImageUrl setters run while VideoViews is still empty, so they only
            // store the values.
            Name = name;
            ImageUrl = imageUrl;

            _twilioParticipant.SetListener(this);
            // No views are attached yet, so this call updates nothing on screen.
            PrepareLocalVideo();
        }

        public void AddVideoView(IVideoParticipantView videoView)
        {
            // The Contains check prevents duplicates. SetParticipant still runs either way, and a
            // view that is already linked to this participant returns early.
            if (!VideoViews.Contains(videoView))
            {
                VideoViews.Add(videoView);
            }

            // VideoParticipantView.SetParticipant detaches the view from any previous participant
            // and copies this participant's current state into it.
            videoView.SetParticipant(this);
        }

        public void RemoveVideoView(IVideoParticipantView videoView)
        {
            if (VideoViews.Contains(videoView))
            {
                // The view is removed before SetParticipant(null). The view then calls
                // RemoveVideoView back, finds itself gone and ends there.
                VideoViews.Remove(videoView);
                videoView.SetParticipant(null);
            }
        }

        private void PrepareLocalVideo()
        {
            // With multiple calls, the LocalVideoTrack might be null at the time that
            // the local participant is connected with its local media. The track will come in a
            // publish event soon.
            lock (_mediaLock)
            {
                // Syncs privacy mode to the track's enabled state. When the track is still null,
                // nothing happens until OnVideoTrackPublished calls this again.
                if (LocalVideoTrack != null)
                {
                    foreach (IVideoParticipantView vpv in VideoViews)
                    {
                        vpv.SetPrivacyMode(!LocalVideoTrack.IsEnabled);
                    }

                    return;
                }
            }
        }

        public void OnAudioTrackPublicationFailed(LocalParticipant p0, LocalAudioTrack p1, TwilioException p2)
        {
            // Publication failures are only logged with the identity; the exception is not
            // recorded.
            LogHelper.Call(nameof(BLLocalParticipant), nameof(OnAudioTrackPublicationFailed), $"LocalParticipant: {p0.Identity}");
        }

        public void OnAudioTrackPublished(LocalParticipant p0, LocalAudioTrackPublication p1)
        {
            LogHelper.Call(nameof(BLLocalParticipant), nameof(OnAudioTrackPublished), $"LocalParticipant: {p0.Identity}");

            // The view updates are posted to the main thread, where Android views must be changed.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // This might be needed incase the user has muted their audio before calling  audio sometimes doesnt come on time
                foreach (VideoParticipantView vpv in VideoViews.Where(x => x is VideoParticipantView))
                {
                    vpv.SetMuted(!AudioEnabled);
                }
            });
        }

        public void OnDataTrackPublicationFailed(LocalParticipant p0, LocalDataTrack p1, TwilioException p2)
        {
            LogHelper.Call(nameof(BLLocalParticipant), nameof(OnDataTrackPublicationFailed), $"LocalParticipant: {p0.Identity}");
        }

        public void OnDataTrackPublished(LocalParticipant p0, LocalDataTrackPublication p1)
        {
            LogHelper.Call(nameof(BLLocalParticipant), nameof(OnDataTrackPublished), $"LocalParticipant: {p0.Identity}");
        }

        public void OnVideoTrackPublicationFailed(LocalParticipant p0, LocalVideoTrack p1, TwilioException p2)
        {
            LogHelper.Call(nameof(BLLocalParticipant), nameof(OnVideoTrackPublicationFailed), $"LocalParticipant: {p0.Identity}");
        }

        public void OnVideoTrackPublished(LocalParticipant p0, LocalVideoTrackPublication p1)
        {
            LogHelper.Call(nameof(BLLocalParticipant), nameof(OnVideoTrackPublished), $"LocalParticipant: {p0.Identity}");
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // By now the published track is visible through LocalVideoTrack, so attached views
                // get privacy mode from its state.
                PrepareLocalVideo();
            });
        }

        public void OnNetworkQualityLevelChanged(LocalParticipant localParticipant, NetworkQualityLevel networkQualityLevel)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                foreach (IVideoParticipantView vpv in VideoViews)
                {
                    // Views get the mapped 0–5 value from NetworkQuality, while the event carries
                    // the raw SDK level.
                    vpv.SetNetworkQuality(NetworkQuality);
                }

                NetworkQualityLevelDidChange?.Invoke(this, (localParticipant, networkQualityLevel));
            });
        }
    }
}
