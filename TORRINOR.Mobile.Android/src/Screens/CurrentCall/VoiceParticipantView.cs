/*
 * Shows one voice-call participant: avatar, name, an optional status line, and mute and hang-up
 * buttons. SetData binds a UserAvatarModel, keeps it in Model, and uses its CanMute and CanHangUp
 * flags to decide which buttons appear. A click disables the clicked button and raises Mute or
 * HangUp with this view as sender. The mute button is enabled again only by SetMuted or SetData,
 * so the owner reports the outcome back through one of them.
 */
using System;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using FFImageLoading.Transformations;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.UIController.Models;
using Xamarin.Essentials;
using FloatingActionButton = Android.Support.Design.Widget.FloatingActionButton;

namespace TORRINOR.Mobile.Android.Screens.CurrentCall
{
    public class VoiceParticipantView : RelativeLayout
    {
        private bool _disposed;

        private AppCompatImageView _ivPicture;
        private TextView _tvName;
        private TextView _tvStatus;
        private FloatingActionButton _btnMute;
        private FloatingActionButton _btnHangup;

        public UserAvatarModel Model { get; private set; }

        public event EventHandler HangUp;
        public event EventHandler Mute;

        #region Constructors
        public VoiceParticipantView(Context context) : base(context)
        {
            Initialize(context);
        }

        public VoiceParticipantView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public VoiceParticipantView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context);
        }

        protected VoiceParticipantView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize(Context);
        }
        #endregion Constructors

        private void Initialize(Context context)
        {
            // With no context nothing is inflated and every field stays null, so SetData would
            // then throw.
            if (context == null)
            {
                return;
            }

            Inflate(context, Resource.Layout.voice_participant_mini, this);
            
            _ivPicture = FindViewById<AppCompatImageView>(Resource.Id.picture);
            _tvName = FindViewById<TextView>(Resource.Id.name);
            _tvStatus = FindViewById<TextView>(Resource.Id.status);
            _btnMute = FindViewById<FloatingActionButton>(Resource.Id.mute);
            _btnMute.Click += BtnMuteOnClick;

            _btnHangup = FindViewById<FloatingActionButton>(Resource.Id.hangup);
            // The hang-up button is always tinted with the theme's danger colors: Danger for the
            // first entry, DangerDark for the other three.
            _btnHangup.BackgroundTintList = Helpers.StyleHelper.CreateColorStateList(UIController.Theming.ThemeHelper.Theme.Danger.ToAndroidColor(), UIController.Theming.ThemeHelper.Theme.DangerDark.ToAndroidColor(), UIController.Theming.ThemeHelper.Theme.DangerDark.ToAndroidColor(), UIController.Theming.ThemeHelper.Theme.DangerDark.ToAndroidColor());
            _btnHangup.Click += BtnHangupOnClick;

            // The picture background is tinted with the branding primary color only when branding
            // is not enabled.
            if (!Helpers.Branding.Enabled)
            {
                Helpers.Branding.TintBackground(_ivPicture, Helpers.Branding.PrimaryColor);
            }
        }

        public void SetData(UserAvatarModel model)
        {
            Model = model;

            _tvName.Text = model.Identification;
            SetStatus(model.StatusMessage);

            // Both buttons are re-enabled here because a click leaves its button disabled, and a
            // view bound to a new model must not keep that state.
            _btnMute.Enabled = true;
            _btnMute.Visibility = model.CanMute ? ViewStates.Visible : ViewStates.Gone;
            SetMuted(model.IsMuted);

            _btnHangup.Enabled = true;
            _btnHangup.Visibility = model.CanHangUp ? ViewStates.Visible : ViewStates.Gone;

            if (!string.IsNullOrEmpty(model.ImageUrl))
            {
                // The failure callback goes through the main thread before touching the image
                // view, then falls back to the default profile picture.
                _ivPicture.LoadFromUrl(model.ImageUrl,
                    e => MainThread.BeginInvokeOnMainThread(() => _ivPicture.SetImageResource(Resource.Drawable.default_profile_120)),
                    new CircleTransformation());
            }
            else
            {
                _ivPicture.SetImageResource(Resource.Drawable.default_profile_120);
            }
        }
        
        public void SetMuted(bool muted)
        {
            // Model must already have been set by SetData before this runs. The icon and tint
            // follow the flag: muted shows mic-off on danger colors, unmuted shows the mic on
            // success colors.
            Model.IsMuted = muted;
            _btnMute.Enabled = true;

            if (muted)
            {
                _btnMute.SetImageResource(Resource.Drawable.mic_off_white_24dp);
                _btnMute.BackgroundTintList = Helpers.StyleHelper.CreateColorStateList(UIController.Theming.ThemeHelper.Theme.Danger.ToAndroidColor(), UIController.Theming.ThemeHelper.Theme.DangerDark.ToAndroidColor(), UIController.Theming.ThemeHelper.Theme.DangerDark.ToAndroidColor(), UIController.Theming.ThemeHelper.Theme.DangerDark.ToAndroidColor());
            }
            else
            {
                _btnMute.SetImageResource(Resource.Drawable.mic_white_24dp);
                _btnMute.BackgroundTintList = Helpers.StyleHelper.CreateColorStateList(UIController.Theming.ThemeHelper.Theme.Success.ToAndroidColor(), UIController.Theming.ThemeHelper.Theme.SuccessDark.ToAndroidColor(), UIController.Theming.ThemeHelper.Theme.SuccessDark.ToAndroidColor(), UIController.Theming.ThemeHelper.Theme.SuccessDark.ToAndroidColor());
            }
        }

        public void SetStatus(string status)
        {
            // A null, empty or whitespace-only status hides the line and clears its text, so no
            // stale message remains.
            if (string.IsNullOrWhiteSpace(status))
            {
                _tvStatus.Visibility = ViewStates.Gone;
                _tvStatus.Text = null;
            }
            else
            {
                _tvStatus.Visibility = ViewStates.Visible;
                _tvStatus.Text = status;
            }
        }
        #region Disposing

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
            }

            base.Dispose(disposing);
        }
        #endregion Disposing

        private void BtnHangupOnClick(object sender, EventArgs e)
        {
            // Disabling before raising HangUp blocks a second tap while the owner handles it;
            // SetData re-enables the button.
            _btnHangup.Enabled = false;
            HangUp?.Invoke(this, EventArgs.Empty);
        }

        private void BtnMuteOnClick(object sender, EventArgs e)
        {
            // The same guard applies to mute; SetMuted or SetData re-enables the button.
            _btnMute.Enabled = false;
            Mute?.Invoke(this, EventArgs.Empty);
        }
    }
}
