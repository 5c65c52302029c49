/*
 * Drives one large participant tile: an inflated layout holding a VideoView, a user image, a
 * privacy overlay and a poor-connection indicator. SetParticipant switches which IBLParticipant
 * feeds the tile. It detaches the old participant from rendering and from that participant's view
 * list, then reapplies image, privacy, quality and mirror state from the new one. Privacy mode and
 * rendering are linked: showing the video view adds it as a renderer to the participant's video
 * track, and hiding it removes that renderer. The participant calls SetImageUrl, SetPrivacyMode
 * and SetNetworkQuality as its state changes, and Dispose detaches it.
 */
using System;
using Android.Support.V7.Widget;
using LorlaRio;
using Android.Views;
using TORRINOR.Mobile.Android.Screens.CurrentCall.Interfaces;
using FFImageLoading.Transformations;
using TORRINOR.Mobile.UIController.Theming;
using TORRINOR.Mobile.Android.Helpers;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Android.Screens.CurrentCall
{
    public class LargeVideoParticipantView : IVideoParticipantView
    {
        private readonly ViewGroup _view;
        private readonly AppCompatImageView _ivUser;
        private readonly LinearLayoutCompat _vPrivacyContainer;
        private PoorConnectionView _vPoorConnection;
        private bool _disposed;

        public View View => _view; 
        public IBLParticipant Participant { get; private set; }
        public VideoView VideoView { get; }

        /// <summary>
        /// The layout must contain the four ids looked up here; the tile starts in AspectFill
        /// scaling.
        /// </summary>
        public LargeVideoParticipantView(ViewGroup view)
        {
            _view = view;
            _view.SetBackgroundColor(ThemeHelper.Theme.PrimaryLight.ToAndroidColor());
            VideoView = _view.FindViewById<VideoView>(Resource.Id.videoView);
            _ivUser = _view.FindViewById<AppCompatImageView>(Resource.Id.ivUser);
            _vPrivacyContainer = _view.FindViewById<LinearLayoutCompat>(Resource.Id.vPrivacyContainer);
            _vPoorConnection = _view.FindViewById<PoorConnectionView>(Resource.Id.vPoorConnection);
            VideoView.VideoScaleType = VideoScaleType.AspectFill;
        }

        /// <summary>
        /// Each call flips between AspectFill and AspectFit.
        /// </summary>
        public void Zoom()
        {
            VideoView.VideoScaleType = VideoView.VideoScaleType == VideoScaleType.AspectFill
                ? VideoScaleType.AspectFit : VideoScaleType.AspectFill;
        }

        public void SetParticipant(IBLParticipant participant)
        {
            var oldParticipant = Participant;
            if (oldParticipant == participant) return;
            // Clearing Participant before detaching makes the re-entrant SetParticipant(null) from
            // RemoveVideoView see null twice and return at once.
            Participant = null;

            if (oldParticipant != null)
            {
                StopRendering(oldParticipant);
                oldParticipant.RemoveVideoView(this);
            }

            Participant = participant;
            if (Participant != null)
            {
                SetImageUrl(Participant.ImageUrl);
                // Participant is assigned before this call, so the StartRendering inside
                // SetPrivacyMode attaches to the new participant's track.
                SetPrivacyMode(!Participant.VideoEnabled);
                SetNetworkQuality(Participant.NetworkQuality);
                VideoView.SetMirror(Participant.MirrorMode);
            }
            else
            {                
                // With no participant the tile shows the placeholder, hides the overlay and
                // reports quality 5, so no connection warning appears.
                SetImageUrl(null);
                SetPrivacyMode(false);
                SetNetworkQuality(5);
                VideoView.SetMirror(false);
            }
        }

        public void SetImageUrl(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                // If loading fails, the placeholder is posted to the main thread, so a failed URL
                // still leaves an image.
                _ivUser.LoadFromUrl(url, (e) =>
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        _ivUser.SetImageResource(Resource.Drawable.ic_user_placeholder);
                    });
                }, new CircleTransformation());
            }
            else
            {
                _ivUser.SetImageResource(Resource.Drawable.ic_user_placeholder);
            }
        }

        public void SetPrivacyMode(bool enable)
        {
            if (enable)
            {
                // Rendering stops before the video view is hidden; in the other branch the view is
                // made visible first, because StartRendering does nothing unless VideoView is
                // visible.
                StopRendering(Participant);
                VideoView.Visibility = ViewStates.Gone;
                _vPrivacyContainer.Visibility = ViewStates.Visible;
            }
            else
            {
                _vPrivacyContainer.Visibility = ViewStates.Gone;
                VideoView.Visibility = ViewStates.Visible;
                StartRendering(Participant);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The participant is detached only on the first disposing call; later calls do
            // nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    SetParticipant(null);
                }
                _disposed = true;
            }
        }

        private void StartRendering(IBLParticipant participant)
        {
            if (VideoView.Visibility != ViewStates.Visible) return;

            var videoTrack = participant?.VideoTrack;
            if (videoTrack != null)
            {
                // The Renderers check keeps the view from being added to the same track twice.
                if (videoTrack.Renderers == null || !videoTrack.Renderers.Contains(VideoView))
                {
                    videoTrack.AddRenderer(VideoView);
                }
            }
        }

        private void StopRendering(IBLParticipant participant)
        {
            var videoTrack = participant?.VideoTrack;
            // With no participant or no track there is nothing to detach, so the call does
            // nothing.
            if (videoTrack != null && videoTrack.Renderers != null && videoTrack.Renderers.Contains(VideoView))
            {
                videoTrack.RemoveRenderer(VideoView);
            }
        }

        public void SetNetworkQuality(int networkQuality)
        {
            // Any level above 0 hides the indicator; only 0 shows NoConnection. For example, level
            // 1 gives None and a hidden indicator.
            if (networkQuality > 0)
            {
                _vPoorConnection.UpdateUI(PoorConnectionView.State.None);
                _vPoorConnection.Visibility = ViewStates.Gone;
            }
            else
            {
                _vPoorConnection.UpdateUI(PoorConnectionView.State.NoConnection);
                _vPoorConnection.Visibility = ViewStates.Visible;
            }
        }
    }
}
