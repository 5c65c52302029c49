/*
 * Shows one participant as a card: live video or, in privacy mode, a placeholder avatar, together
 * with name, role, mute icon, dominant-speaker highlight and a poor-connection banner.
 * SetParticipant links the tile to an IBLParticipant and copies its state, and after that the
 * participant pushes changes through the Set* methods. Frames flow only while the tile is linked,
 * its VideoView is visible and privacy mode is off: StartRendering adds the VideoView as a
 * renderer on the participant's track, and StopRendering takes it off. OnMeasure caps the height
 * and sizes the overlays to whichever of the video or privacy container is showing.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using FFImageLoading.Transformations;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Screens.CurrentCall.Interfaces;
using TORRINOR.Mobile.Android.Widgets;
using TORRINOR.Mobile.UIController.Theming;
using LorlaRio;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Android.Screens.CurrentCall
{
    public class VideoParticipantView : LinearLayoutCompat, IVideoParticipantView
    {
        /// <summary>
        /// This height cap is in dp and is converted to pixels for the display density in
        /// OnMeasure.
        /// </summary>
        private const float MaxVideoSizeDp = 140;

        private AppCompatTextView _lblName;
        private BoundedLinearLayout _vBottomContainer;
        private LinearLayoutCompat _vTopContainer;
        private AppCompatTextView _lblRole;
        private AppCompatImageView _ivMuted;
        private AppCompatImageView _ivUser;
        private LinearLayoutCompat _vPrivacyContainer;
        private PoorConnectionView _vPoorConnection;
        private CardView _card;
        /// <summary>
        /// Keeps Dispose from unlinking the participant more than once.
        /// </summary>
        private bool _disposed;

        public IBLParticipant Participant { get; private set; }
        public VideoView VideoView { get; private set; }
  

        public string Name
        {
            get => _lblName.Text;
            set => _lblName.Text = value;
        }

        public string Role
        {
            get => _lblRole.Text;
            set 
            {
                // A null or empty role hides the whole top container rather than showing an empty
                // label.
                if (!string.IsNullOrEmpty(value))
                {
                    _vTopContainer.Visibility = ViewStates.Visible;
                    _lblRole.Text = value;
                }
                else
                {
                    _vTopContainer.Visibility = ViewStates.Gone;
                    _lblRole.Text = null;
                }
            } 
        }

        /// <summary>
        /// This property is write-only. The same colour goes into every argument of the color state
        /// list, so the card colour does not change with view state.
        /// </summary>
        public bool DominantSpeaker
        {
            set
            {
                if (value)
                {
                    _card.CardBackgroundColor = StyleHelper.CreateColorStateList(
                        ThemeHelper.Theme.Success.ToAndroidColor(),
                        ThemeHelper.Theme.Success.ToAndroidColor(),
                        ThemeHelper.Theme.Success.ToAndroidColor(),
                        ThemeHelper.Theme.Success.ToAndroidColor()
                    );
                }
                else
                {
                    _card.CardBackgroundColor = StyleHelper.CreateColorStateList(
                        ThemeHelper.Theme.DarkBackgound.ToAndroidColor(),
                        ThemeHelper.Theme.DarkBackgound.ToAndroidColor(),
                        ThemeHelper.Theme.DarkBackgound.ToAndroidColor(),
                        ThemeHelper.Theme.DarkBackgound.ToAndroidColor()
                    );
                }
            }
        }

        public VideoParticipantView(Context context) : base(context)
        {
            Initialize(context);
        }

        public VideoParticipantView(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            Initialize(context);
        }

        public VideoParticipantView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context);
        }

        /// <summary>
        /// Initialize uses the base Context here. When that is null, no layout is inflated and
        /// every child field stays null.
        /// </summary>
        protected VideoParticipantView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize(Context);
        }

        private void Initialize(Context context)
        {
            if (context != null)
            {
                View.Inflate(context, Resource.Layout.layout_video_participant, this);

                _card = FindViewById<CardView>(Resource.Id.card);
                VideoView = FindViewById<VideoView>(Resource.Id.vvParticipant);
                _ivUser = FindViewById<AppCompatImageView>(Resource.Id.ivUser);
                _vPrivacyContainer = FindViewById<LinearLayoutCompat>(Resource.Id.vPrivacyContainer);
                _vPoorConnection = FindViewById<PoorConnectionView>(Resource.Id.vPoorConnection);
                _vTopContainer = FindViewById<LinearLayoutCompat>(Resource.Id.vTopContainer);
                _lblRole = FindViewById<AppCompatTextView>(Resource.Id.lblRole);
                _ivMuted = FindViewById<AppCompatImageView>(Resource.Id.ivMuted);
                _lblName = FindViewById<AppCompatTextView>(Resource.Id.lblName);
                _vBottomContainer = FindViewById<BoundedLinearLayout>(Resource.Id.vBottomContainter);
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The incoming height spec is replaced. For example, at density 2.0 the limit is
            // 280px, and AtMost still lets the content be shorter.
            int mtMaxSize = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, MaxVideoSizeDp, Resources.DisplayMetrics);
            heightMeasureSpec = MeasureSpec.MakeMeasureSpec(mtMaxSize, MeasureSpecMode.AtMost);

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // The base measure has already run, so the children's measured sizes are current. The
            // bottom bar and the banner are limited to the visible content, and the bottom bar
            // collapses to zero width in privacy mode.
            if (VideoView.Visibility == ViewStates.Visible)
            {
                _vBottomContainer.MaxWidth = VideoView.MeasuredWidth;
                _vPoorConnection.MaxWidth = VideoView.MeasuredWidth;
                _vPoorConnection.MaxHeight = VideoView.MeasuredHeight;
            }
            else
            {
                _vBottomContainer.MaxWidth = 0;
                _vPoorConnection.MaxWidth = _vPrivacyContainer.MeasuredWidth;
                _vPoorConnection.MaxHeight = _vPrivacyContainer.MeasuredHeight;
            }
        }

        public void SetParticipant(IBLParticipant participant)
        {
            // Returning on the same participant also ends the call that comes back from
            // AddVideoView.
            IBLParticipant previousParticipant = Participant;
            if (previousParticipant == participant)
            {
                return;
            }

            // Participant is cleared before RemoveVideoView. That call comes back here as
            // SetParticipant(null), sees null equal to null and returns.
            Participant = null;

            if (previousParticipant != null)
            {
                // Rendering stops before unlinking, so the old track no longer draws into this
                // VideoView.
                StopRendering(previousParticipant);
                previousParticipant.RemoveVideoView(this);
            }

            Participant = participant;

            if (Participant != null)
            {
                SetImageUrl(Participant.ImageUrl);
                Name = Participant.Name;
                Role = Participant.Role;
                DominantSpeaker = Participant.DominantSpeaker;
                // With video enabled, SetPrivacyMode(false) starts rendering the new participant's
                // track.
                SetPrivacyMode(!Participant.VideoEnabled);
                SetMuted(!Participant.AudioEnabled);
                SetNetworkQuality(Participant.NetworkQuality);
                VideoView.SetMirror(Participant.MirrorMode);
            }
            else
            {
                // These are neutral defaults: placeholder avatar, no labels, video area visible
                // but with nothing to render, and quality 5, which hides the banner.
                SetImageUrl(null);
                Name = null;
                Role = null;
                DominantSpeaker = false;
                SetPrivacyMode(false);
                SetMuted(false);
                SetNetworkQuality(5);
                VideoView.SetMirror(false);
            }
        }

        public void SetImageUrl(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                // The avatar is cropped to a circle. If loading fails, the placeholder is set,
                // posted to the main thread.
                _ivUser.LoadFromUrl(url, (e) =>
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        _ivUser.SetImageResource(Resource.Drawable.ic_video_placeholder_user);
                    });
                }, new CircleTransformation());
            }
            else
            {
                _ivUser.SetImageResource(Resource.Drawable.ic_video_placeholder_user);
            }
        }

        public void SetPrivacyMode(bool enable)
        {
            if (enable)
            {
                // Rendering stops before the VideoView is hidden. In the other branch it starts
                // only after the view is visible, because StartRendering returns while the
                // VideoView is not visible.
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

        public void SetMuted(bool muted)
        {
            // Mute changes are ignored while the tile is hidden; Show applies the current state
            // again.
            if (Visibility != ViewStates.Visible)
            {
                return;
            }

            if (muted)
            {
                _ivMuted.Visibility = ViewStates.Visible;
                // A muted tile also loses the dominant-speaker highlight.
                DominantSpeaker = false;
            }
            else
            {
                _ivMuted.Visibility = ViewStates.Gone;
            }
        }

        public void SetNetworkQuality(int networkQuality)
        {
            // Example thresholds: 3, 4 and 5 hide the banner, 1 and 2 show poor connection, and 0
            // or below shows no connection.
            if (networkQuality >= 3)
            {
                _vPoorConnection.UpdateUI(PoorConnectionView.State.None);
                _vPoorConnection.Visibility = ViewStates.Gone;
            }
            else if (networkQuality <= 0)
            {
                _vPoorConnection.UpdateUI(PoorConnectionView.State.NoConnection);
                _vPoorConnection.Visibility = ViewStates.Visible;
            }
            else
            {
                _vPoorConnection.UpdateUI(PoorConnectionView.State.PoorConnection);
                _vPoorConnection.Visibility = ViewStates.Visible;
            }
        }

        public void Hide()
        {
            // Entering privacy mode first takes the VideoView off the track before the tile is
            // hidden.
            SetPrivacyMode(true);

            Visibility = ViewStates.Gone;
        }

        public void Show()
        {
            // Visibility is set first, because SetMuted does nothing while the tile is not
            // visible. Without a participant, both the video and mute states are cleared.
            Visibility = ViewStates.Visible;
            SetPrivacyMode(Participant != null && !Participant.VideoEnabled);
            SetMuted(Participant != null && !Participant.AudioEnabled);
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Unlinking removes this view from the participant's list and takes its
                    // VideoView off the track.
                    SetParticipant(null);             
                } 

                _disposed = true;
            }

            base.Dispose(disposing);
        }

        private void StartRendering(IBLParticipant participant)
        {
            if (VideoView.Visibility != ViewStates.Visible)
            {
                return;
            }

            if (participant?.VideoTrack != null)
            {
                // A renderer is added only when it is not already on the track's list, so the same
                // VideoView is not added twice.
                if ((participant.VideoTrack.Renderers == null)
                    || (!participant.VideoTrack.Renderers.Contains(VideoView)))
                {
                    participant.VideoTrack.AddRenderer(VideoView);
                }
            }
        }

        private void StopRendering(IBLParticipant participant)
        {
            if (participant?.VideoTrack != null)
            {
                if (participant.VideoTrack.Renderers != null
                    && participant.VideoTrack.Renderers.Contains(VideoView))
                {
                    participant.VideoTrack.RemoveRenderer(VideoView);
                }
            }
        }
    }
}
