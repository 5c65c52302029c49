/*
 * Runs the screen of an active video call. It binds to TwilioVideoService, turns the intents
 * delivered to the activity into participant add, remove and dominant-speaker updates, and lays
 * out video tiles in a participants strip plus one large view. Intents that arrive before the
 * service is bound are queued and replayed in OnTwilioServiceConnected; a listener bind that is
 * requested too early is remembered in a flag and done there as well. The view model holds call
 * state, chat, third-party guests and call finishing; its events are wired in OnStart and unwired
 * in OnStop and Destroy. Call controls fade out on a five-second timer and come back on taps, and
 * a bottom sheet offers pin, mute and remove per participant.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Button;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Animation;
using TORRINOR.Mobile.Android.Animation.Interfaces;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Listeners;
using TORRINOR.Mobile.Android.Platform;
using TORRINOR.Mobile.Android.Screens.CurrentCall;
using TORRINOR.Mobile.Android.Screens.CurrentCall.Fragments;
using TORRINOR.Mobile.Android.Screens.CurrentCall.Interfaces;
using TORRINOR.Mobile.Android.Screens.Fragments;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.Android.Services.Twilio;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Common;
using TORRINOR.Mobile.Domain.Models.CurrentCall;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using Xamarin.Essentials;
using Snackbar = Android.Support.Design.Widget.Snackbar;
using Fragment = Android.Support.V4.App.Fragment;
using Notification = TORRINOR.Mobile.Domain.Models.Notification;

namespace TORRINOR.Mobile.Android.Screens.Base
{
    /// <summary>
    /// Generic over the concrete call view model. It exposes that view model through
    /// ICallProcessViewModelProvider so that other components can reach it through the interface.
    /// </summary>
    public abstract class VideoCallScreen<TCallProcessViewModel> : BaseActivity<TCallProcessViewModel>, ICallProcessViewModelProvider
        where TCallProcessViewModel : CallProcessViewModelBase
    {
        private const string CallDialFragmentTag = "CallDialFragmentTag";
        /// <summary>
        /// Bundle key under which the pinned participant's identity survives activity recreation.
        /// OnSaveInstanceState writes it and OnCreate reads it back.
        /// </summary>
        private const string PinnedParticipantIdentityKey = "PinnedParticipantIdentityKey";

        /// <summary>
        /// Five seconds, in milliseconds. It is the interval of the auto-hide timer for the
        /// controls and also how long the gestures hint overlay stays up.
        /// </summary>
        private const int HideControlsDelay = 5000;
        private readonly IAnimationSettings _animationSettings = new AnimationSettings();

        private const string ChatFragmentTag = "ChatFragmentTag";

        /// <summary>
        /// Bound connection to TwilioVideoService. Its ServiceConnected event supplies the
        /// TwilioVideoService property, and Destroy closes it and sets it to null.
        /// </summary>
        private TwilioVideoServiceConnection _twilioServiceConnection;
        /// <summary>
        /// Set when a listener bind is requested before the service is bound.
        /// OnTwilioServiceConnected then performs the bind and clears the flag.
        /// </summary>
        private bool _subscribeToService;
        /// <summary>
        /// Holds intents carrying service actions that arrived while TwilioVideoService was still
        /// null. They are drained in arrival order once the service connects. Destroy sets the
        /// queue to null, so later enqueues through the null-conditional are dropped.
        /// </summary>
        private ConcurrentQueue<Intent> _twilioServiceIntentActions = new ConcurrentQueue<Intent>();

        private View _informationContainer;
        private LinearLayoutCompat _vCallMayBeRecorded;
        private FloatingActionButton _fabEndCall;
        private FloatingActionButton _fabPrivacyMode;
        private FloatingActionButton _fabMute;
        private FloatingActionButton _fabSpeaker;
        private FloatingActionButton _fabFlip;
        private FloatingActionButton _fabAdd;
        private ViewGroup _root;
        private TextView _lblUserName;
        private TextView _lblStatus;

        /// <summary>
        /// Remote participants in the order they were added. Order matters:
        /// ShowDominantParticipantInLargeView falls back to the first entry when there is no
        /// dominant speaker and no interlocutor.
        /// </summary>
        private IList<BLRemoteParticipant> _remoteParticipants = new List<BLRemoteParticipant>();
        private DoubleTapGestureListener _primaryVideoDoubleTapGestureListener;
        private GestureDetector _primaryVideoGestureDetector;

        private VideoParticipantsView _participantsView;
        private VideoParticipantView _localVideoView;
        private LargeVideoParticipantView _largeVideoView;
        private FrameLayout _lytHintOverlay;
        private View _lytChat;
        private FloatingActionButton _fabChat;
        private AppCompatTextView _tvChatBadge;

        private ChatFragment<TCallProcessViewModel> _chatFragment;

        /// <summary>
        /// Identity of the participant pinned to the large view, or null. While it is set,
        /// dominant-speaker changes do not move the large view.
        /// </summary>
        private string _pinnedParticipantIdentity;
        /// <summary>
        /// Identity captured when the participant bottom sheet opens. The pin, mute and remove
        /// buttons act on this identity.
        /// </summary>
        private string _participantIdentityToPerformAction;
        private View _videoParticipantBottomSheet;
        private MaterialButton _btnParticipantPin;
        private MaterialButton _btnParticipantMute;
        private MaterialButton _btnParticipantRemove;
        private MaterialButton _btnParticipantCancel;
        private BottomSheetDialog _participantBottomSheetDialog;

        private View _controlsContainer;
        private View _tapOverlay;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread. For that reason its
        /// handler marshals the hide onto the main thread.
        /// </summary>
        private readonly Timer _tapGesturesTimer = new Timer(HideControlsDelay);
        /// <summary>
        /// The running fade animators are kept so that a new show or hide can cancel the one
        /// already in progress before it starts its own.
        /// </summary>
        private ViewPropertyAnimator _controlsAnimator;
        private ViewPropertyAnimator _informationAnimator;

        private MaterialButton _btnShareCallDialForAudio;
        private BottomSheetDialog _shareCallBottomSheetDialog;
        private MaterialButton _btnShareCallShareByEmail;
        private MaterialButton _btnShareCallShareLinkToCall;
        private CallDialFragment _callDialFragment;

        /// <summary>
        /// Set once by AddLocalParticipant after the room connects, and null before that. UI
        /// helpers treat a null value as unmuted, and the toggles do nothing while it is null.
        /// </summary>
        protected BLLocalParticipant LocalParticipant { get; private set; }
        /// <summary>
        /// Null until the bound service connects. It becomes null again on service disconnect or in
        /// CloseScreen, so most callers reach it through null-conditionals.
        /// </summary>
        protected TwilioVideoService TwilioVideoService { get; private set; }

        public CallProcessViewModelBase CallProcessViewModel() => ViewModel;

        protected override bool OverridePortraitOnly => true;

        /// <summary>
        /// Reuses the view model that is already attached, for example after recreation. A new one
        /// is built through ModelFactory only when none exists.
        /// </summary>
        protected override TCallProcessViewModel GetViewModel()
        {
            return ViewModel ?? ModelFactory.Create<TCallProcessViewModel>();
        }

        /// <summary>
        /// Up navigation does not simply finish the activity; it goes through the same confirmation
        /// path as the end-call button.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            FinishCallWithConfirmation();
            return true;
        }

        /// <summary>
        /// Back is handled the same way: an ongoing call asks for confirmation, and a finished one
        /// closes the screen.
        /// </summary>
        public override void OnBackPressed()
        {
            FinishCallWithConfirmation();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Runs before base.OnCreate, when ViewModel may still be null. ConfigWindow copes with
            // that through ViewModel?.IsChatOpen and treats a null view model as chat closed,
            // which means fullscreen.
            ConfigWindow();

            Branding.ApplySkin(this);

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.CallVideoParticipant);

            _informationContainer = FindViewById(Resource.Id.call_video_participant_info_container);
            _informationContainer.Click += InformationContainerOnClick;
            _vCallMayBeRecorded = FindViewById<LinearLayoutCompat>(Resource.Id.vCallMayBeRecorded);

            _fabEndCall = FindViewById<FloatingActionButton>(Resource.Id.fabEndCall);
            _fabEndCall.Click += EndCallOnClick;

            _fabPrivacyMode = FindViewById<FloatingActionButton>(Resource.Id.fab_call_video_participant_privacymode);
            _fabPrivacyMode.Click += PrivacyModeOnClick;

            _fabMute = FindViewById<FloatingActionButton>(Resource.Id.fab_call_video_participant_mute);
            _fabMute.Click += MuteOnClick;

            _fabSpeaker = FindViewById<FloatingActionButton>(Resource.Id.fab_call_video_participant_speaker);
            _fabSpeaker.Click += SpeakerOnClick;

            _fabFlip = FindViewById<FloatingActionButton>(Resource.Id.fabFlip);
            _fabFlip.Click += FlipOnClick;
            
            // The flip button is enabled and visible only when more than one camera is present.
            // With one camera or none it is removed from the layout.
            var availableCamersCount = Platform.Cameras.Count();
            _fabFlip.Enabled = availableCamersCount > 1;
            _fabFlip.Visibility = availableCamersCount > 1 ? ViewStates.Visible : ViewStates.Gone;

            _fabAdd = FindViewById<FloatingActionButton>(Resource.Id.fab_call_video_participant_add);
            _fabAdd.Click += FabAddOnClick;

            _lytChat = FindViewById(Resource.Id.lytChat);

            _fabChat = FindViewById<FloatingActionButton>(Resource.Id.fab_call_video_participant_chat);
            _fabChat.Click += ChatOnClick;

            _tvChatBadge = FindViewById<AppCompatTextView>(Resource.Id.tv_chat_badge);

            _lblUserName = FindViewById<TextView>(Resource.Id.lbl_call_video_participant_user_name);
            _lblStatus = FindViewById<TextView>(Resource.Id.lbl_call_video_participant_call_status);

            _primaryVideoDoubleTapGestureListener = new DoubleTapGestureListener(PrimaryVideoOnDoubleTap);
            _primaryVideoGestureDetector = new GestureDetector(this, _primaryVideoDoubleTapGestureListener);

            _participantsView = new VideoParticipantsView(FindViewById(Resource.Id.call_video_participants_participants_view));

            _root = FindViewById<ViewGroup>(Resource.Id.vRoot);

            // After recreation, the fragment manager may already hold the chat fragment under
            // ChatFragmentTag, and GetChildFragment returns that instance; otherwise it creates a
            // new one. Either way, CloseClick and the view model are attached again here.
            _chatFragment = GetChildFragment(f => f.Tag == ChatFragmentTag);
            _chatFragment.CloseClick += OnChatCloseClick;
            _chatFragment.ViewModel = ViewModel;

            _largeVideoView = new LargeVideoParticipantView(FindViewById<ViewGroup>(Resource.Id.call_video_participant_large_view));
            _largeVideoView.View.Touch += LargeVideoOnTouch;

            _lytHintOverlay = FindViewById<FrameLayout>(Resource.Id.flHintOverlay);
            var txtHint = _lytHintOverlay.FindViewById<AppCompatTextView>(Resource.Id.txtHint);
            txtHint.Text = "Single-tap to show call controls. Double-tap to zoom";

            // The participant options sheet is inflated and wired once here and reused for every
            // tile tap. Its DialogPeekHeight uses a factor of 0.8.
            _videoParticipantBottomSheet = LayoutInflater.Inflate(Resource.Layout.ParticipantOptionsBottomSheet, null);
            _btnParticipantPin = _videoParticipantBottomSheet.FindViewById<MaterialButton>(Resource.Id.btnParticipantPin);
            _btnParticipantPin.Click += BtnParticipantPinOnClick;
            _btnParticipantMute = _videoParticipantBottomSheet.FindViewById<MaterialButton>(Resource.Id.btnParticipantMute);
            _btnParticipantMute.Click += BtnParticipantMuteOnClick;
            _btnParticipantRemove = _videoParticipantBottomSheet.FindViewById<MaterialButton>(Resource.Id.btnParticipantRemove);
            _btnParticipantRemove.Click += BtnParticipantRemoveOnClick;
            _btnParticipantCancel= _videoParticipantBottomSheet.FindViewById<MaterialButton>(Resource.Id.btnParticipantCancel);
            _btnParticipantCancel.Click += BtnParticipantCancelOnClick;
            _participantBottomSheetDialog = new BottomSheetDialog(this, Resource.Style.BottomSheetDialogTheme);
            _participantBottomSheetDialog.SetContentView(_videoParticipantBottomSheet);
            _participantBottomSheetDialog.SetOnShowListener(new DialogPeekHeight(factor: 0.8, this));

            _controlsContainer = FindViewById(Resource.Id.call_video_participant_controls_container);
            _controlsContainer.Click += ControlsContainerOnClick;
            
            // Reuses a dial fragment that the fragment manager restored under CallDialFragmentTag,
            // or creates a new one, so that the Call handler is attached to the instance that will
            // be shown.
            _callDialFragment = CallDialFragment();
            _callDialFragment.Call += CallDialFragmentOnCall;

            if (Helpers.Branding.Enabled)
            {
                ApplyStyles();
            }

            // Makes the hardware volume keys control the voice-call stream while this activity is
            // in front.
            VolumeControlStream = global::Android.Media.Stream.VoiceCall;

            _twilioServiceConnection = new TwilioVideoServiceConnection();
            _twilioServiceConnection.ServiceConnected += OnTwilioServiceConnected;
            _twilioServiceConnection.ServiceDisconnected += OnTwilioServiceDisconnected;
            // Binding delivers the service instance asynchronously through ServiceConnected. Until
            // then TwilioVideoService is null, which is why intents may have to be queued.
            _twilioServiceConnection.Open(this);

            var twilioVideoServiceIntent = new Intent(this, typeof(TwilioVideoService));
            // Also starts the service, so it runs as a started service and not only for the
            // lifetime of the binding.
            StartService(twilioVideoServiceIntent);

            _tapGesturesTimer.Elapsed += TapGesturesTimerOnElapsed;
            _tapGesturesTimer.Enabled = true;
            // Starting the timer here means the controls fade out five seconds after the screen
            // opens unless the user touches something first.
            _tapGesturesTimer.Start();

            if (savedInstanceState != null && savedInstanceState.ContainsKey(PinnedParticipantIdentityKey))
            {
                // Only the identity is restored at this point. The actual pin happens in
                // OnRoomConnected once a participant with that identity exists.
                _pinnedParticipantIdentity = savedInstanceState.GetString(PinnedParticipantIdentityKey);
            }

            // The launching intent may itself carry a service action such as RoomConnected.
            // Otherwise it only requests that this activity be bound as the service listener.
            HandleTwilioVideoServiceIntent(Intent);

            UpdateUIState();

            UpdateChatButton();
            UpdateChatBadge();

            // Chat state lives in the view model, so an open chat is shown again after recreation.
            if (ViewModel.IsChatOpen)
            {
                ShowChat();
            }
        }

        /// <summary>
        /// Reapplies the lock-screen and fullscreen window settings once the window is attached.
        /// </summary>
        public override void OnAttachedToWindow() => ConfigWindow();

        private void ApplyStyles()
        {
            _root.SetBackgroundColor(Helpers.Branding.PrimaryLightColor);
        }

        /// <summary>
        /// A new intent reaching the running activity goes through the same routing as the
        /// launching one.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            HandleTwilioVideoServiceIntent(intent);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Nothing is written when no participant is pinned. OnCreate then finds no key and
            // keeps the identity null.
            if (outState != null && _pinnedParticipantIdentity != null)
            {
                outState.PutString(PinnedParticipantIdentityKey, _pinnedParticipantIdentity);
            }
        }

        protected override void OnStart()
        {
            // A finish-confirmation dialog left open, for example across recreation, is closed and
            // raised again through FinishCallWithConfirmation so that it belongs to this activity
            // instance. This happens before base.OnStart.
            var dialogCallFinishing = ViewModel.Dialogs.Find("FinishCallWithConfirmationDialogId");
            if (dialogCallFinishing != null)
            {
                dialogCallFinishing.Close();
                FinishCallWithConfirmation();
            }

            base.OnStart();

            if (ViewModel != null)
            {
                // These three subscriptions are paired with the removals in OnStop, so the
                // activity receives view-model call events only while it is started.
                ViewModel.CallFinished += OnCallFinished;
                ViewModel.ThirdPartyParticipantUpdated += ViewModelOnThirdPartyParticipantUpdated;
                ViewModel.ThirdPartyParticipantRemoved += ViewModelOnThirdPartyParticipantRemoved;
            }

            // The view model is loaded on every start, after the handlers above are attached.
            ViewModel.Load();
        }

        protected override void OnRestart()
        {
            base.OnRestart();

            // Restart and resume both refresh the controls, because mute, speaker and chat state
            // may have changed while the activity was hidden.
            UpdateUIState();
        }

        protected override void OnResume()
        {
            base.OnResume();

            UpdateUIState();
        }

        protected override void OnStop()
        {
            if (ViewModel != null)
            {
                ViewModel.CallFinished -= OnCallFinished;
                ViewModel.ThirdPartyParticipantUpdated -= ViewModelOnThirdPartyParticipantUpdated;
                ViewModel.ThirdPartyParticipantRemoved -= ViewModelOnThirdPartyParticipantRemoved;
            }
            
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Destroy may already have run through CloseScreen. On the second pass, disposed
            // fields are null and skipped, and removing handlers that were already removed has no
            // effect.
            Destroy();
        }

        /// <summary>
        /// Refreshes every control from the view model and the service. It returns immediately once
        /// the activity is deactivated, so it is not applied to views of an activity that is going
        /// away.
        /// </summary>
        protected void UpdateUIState()
        {
            if (IsDeactivated) return;

            UpdateMutedUI();

            _lblStatus.Text = ViewModel.CallDurationFormated;
            _lblUserName.Text = ViewModel.InterlocutorFullName;

            UpdateSpeakerUI();
            UpdateChatButton();
            UpdateChatBadge();

            // The warning that the call may be recorded is shown only while the view model
            // requests it.
            _vCallMayBeRecorded.Visibility = ViewModel.ShowCallMayBeRecordedWarning ? ViewStates.Visible : ViewStates.Gone;

            UpdateAddButtonUI();
        }

        private void UpdateAddButtonUI()
        {
            if (IsDeactivated) return;

            _fabAdd.Visibility = ViewModel.CanAddThirdParty ? ViewStates.Visible : ViewStates.Gone;
        }

        private void UpdateSpeakerUI()
        {
            // The speaker toggle works only while a room exists. When the service is null, the
            // button is disabled and shows the inactive icon.
            _fabSpeaker.Enabled = TwilioVideoService?.CurrentRoom != null;

            if (TwilioVideoService?.IsSpeakerPhoneEnabled ?? false)
            {
                _fabSpeaker.SetImageResource(Resource.Drawable.ic_speaker_active);
            }
            else
            {
                _fabSpeaker.SetImageResource(Resource.Drawable.ic_speaker);
            }
        }

        private void UpdateMutedUI()
        {
            // Compares with false explicitly, so a missing local participant (null) shows the
            // microphone-on icon; only a known muted state shows it off.
            if (LocalParticipant?.AudioEnabled == false)
            {
                _fabMute.SetImageResource(Resource.Drawable.ic_microphone_off);
            }
            else
            {
                _fabMute.SetImageResource(Resource.Drawable.ic_microphone_on);
            }
        }

        /// <summary>
        /// Routes an intent in one of two ways. If it carries a known service action, it is
        /// processed now or queued until the service binds. Any other intent asks to bind this
        /// activity as the service listener, either now or through _subscribeToService once the
        /// service connects.
        /// </summary>
        private void HandleTwilioVideoServiceIntent(Intent intent)
        {
            // The action list is read through the nested TwilioVideoService.Action type. For that
            // reason this check works even while the TwilioVideoService property is null.
            if (intent != null && TwilioVideoService.Action.Actions.Contains(intent.Action))
            {
                if (TwilioVideoService != null)
                {
                    ProcessIntentAction(intent);
                }
                else
                {
                    // Null-conditional because Destroy sets the queue to null; an intent that
                    // arrives after teardown is dropped.
                    _twilioServiceIntentActions?.Enqueue(intent);
                }
            }
            else
            {
                if (TwilioVideoService != null)
                {
                    // With the service already bound, the listener is attached right away and any
                    // pending flag is cleared.
                    TwilioVideoService.BindListenerActivity(this);
                    _subscribeToService = false;
                }
                else
                {
                    _subscribeToService = true;
                }
            }
        }

        /// <summary>
        /// Lets the call screen appear over the lock screen and keep the display on. API 27 and
        /// later use the activity methods, API 26 uses the keyguard request plus window flags, and
        /// older versions use window flags only, including DismissKeyguard. Fullscreen is then set
        /// according to whether chat is open.
        /// </summary>
        private void ConfigWindow()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.OMr1)
            {
                SetShowWhenLocked(true);
                SetTurnScreenOn(true);

                var keyguardManager = (KeyguardManager) GetSystemService(KeyguardService);
                keyguardManager.RequestDismissKeyguard(this, null);

                Window?.AddFlags(WindowManagerFlags.KeepScreenOn | WindowManagerFlags.AllowLockWhileScreenOn);
            }
            else if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var keyguardManager = (KeyguardManager) GetSystemService(KeyguardService);
                keyguardManager.RequestDismissKeyguard(this, null);

                Window?.AddFlags(WindowManagerFlags.ShowWhenLocked | WindowManagerFlags.KeepScreenOn | WindowManagerFlags.TurnScreenOn | WindowManagerFlags.AllowLockWhileScreenOn);
            }
            else
            {
                Window?.AddFlags(WindowManagerFlags.ShowWhenLocked | WindowManagerFlags.KeepScreenOn | WindowManagerFlags.TurnScreenOn | WindowManagerFlags.DismissKeyguard | WindowManagerFlags.AllowLockWhileScreenOn);
            }

            // An open chat needs the normal, non-fullscreen window. ShowChat and HideChat switch
            // the same two flags.
            if (ViewModel?.IsChatOpen ?? false)
            {
                Window?.ClearFlags(WindowManagerFlags.Fullscreen | WindowManagerFlags.LayoutNoLimits);
            }
            else
            {
                Window?.AddFlags(WindowManagerFlags.Fullscreen | WindowManagerFlags.LayoutNoLimits);
            }
        }

        /// <summary>
        /// Async void. It shows the hint overlay for HideControlsDelay, then hides it and brings
        /// the controls back, which restarts their auto-hide timer.
        /// </summary>
        protected async void ShowGesturesHintView()
        {
            if (_lytHintOverlay == null) return;

            _lytHintOverlay.Visibility = ViewStates.Visible;
            await System.Threading.Tasks.Task.Delay(HideControlsDelay);
            // The null check is repeated after the await because the activity's state may have
            // changed during the five-second delay.
            if (_lytHintOverlay == null) return;

            _lytHintOverlay.Visibility = ViewStates.Gone;

            ShowCallControlsAndInformation();
        }

        /// <summary>
        /// Detaches dialogs, closes with a fade, and then ends the call on the service side. If the
        /// service's Java peer still exists (a non-zero handle), the activity unbinds as listener
        /// and the call is disposed before local teardown in Destroy.
        /// </summary>
        protected virtual void CloseScreen()
        {
            DialogViewManager?.Detach(this);

            CloseScreen(Resource.Animation.fade_in, Resource.Animation.fade_out);

            if (TwilioVideoService != null && TwilioVideoService.Handle != IntPtr.Zero)
            {
                TwilioVideoService.UnbindListenerActivity();
                TwilioVideoService.DisposeCall();
                TwilioVideoService = null;
            }

            Destroy();
        }

        /// <summary>
        /// Called when the room connects, either from the RoomConnected intent or from
        /// OnTwilioServiceConnected when a room already exists. It builds every tile on the main
        /// thread and finally reapplies a pin restored from saved state.
        /// </summary>
        protected virtual void OnRoomConnected()
        {
            if (IsDeactivated) return;
            if (TwilioVideoService?.CurrentRoom == null) return;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                AddLocalParticipant(TwilioVideoService.CurrentRoom.LocalParticipant);

                if (TwilioVideoService.CurrentRoom.RemoteParticipants?.Count > 0)
                {
                    var twilioParticipants = TwilioVideoService.CurrentRoom.RemoteParticipants.ToList();
                    twilioParticipants.Reverse();

                    var mainTwilioParticipant = twilioParticipants.FirstOrDefault(x => x.Identity == ViewModel.InterlocutorDeviceId);

                    if (mainTwilioParticipant != null)
                    {
                        AddRemoteParticipant(mainTwilioParticipant);

                        twilioParticipants.Remove(mainTwilioParticipant);
                    }

                    foreach (var twilioParticipant in twilioParticipants)
                    {
                        AddRemoteParticipant(twilioParticipant);
                    }
                }

                // Only anonymous guests who asked to join are waiting to be admitted.
                // Each of them gets a confirmation card instead of a video tile.
                foreach (var thirdPartyParticipant in ViewModel.ThirdPartyParticipants()
                    .Where(x => x.IsAnonymous == true && x.StatusId == ThirdPartyDialStatusEnum.Requested)
                    .ToList())
                {
                    AddParticipantConfirmation(thirdPartyParticipant);
                }

                // The speaker button becomes usable here because CurrentRoom is now set.
                UpdateSpeakerUI();

                // A pin restored in OnCreate is applied only when that identity is present now.
                // Otherwise the large view stays with the interlocutor.
                var pinnedPart = Participant(_pinnedParticipantIdentity);

                if (pinnedPart != null)
                {
                    PinParticipant(pinnedPart);
                }
            });
        }

        /// <summary>
        /// Shared by connect-failure and room-disconnect intents. A parsed error is reported to the
        /// view model, and the call is finished without confirmation unless it has already
        /// finished.
        /// </summary>
        private void OnTwilioConnectionFailed(TwilioVideoService.Error error)
        {
            if (IsDeactivated) return;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (error != null)
                {
                    // The error is reported only when the intent carried one; a null error skips
                    // reporting but still finishes the call.
                    ViewModel.OnTwilioError(error?.ErrorCode, "OnTwilioConnectionFailed", error?.Message);
                }
                
                if (ViewModel.IsFinishedCall == false)
                {
                    ViewModel.FinishCall(false);
                }
            });
        }

        /// <summary>
        /// Looks the identity up in the current room. An unknown or empty identity is ignored. The
        /// duplicate check runs on the main thread because the same participant may already have
        /// been added by OnRoomConnected.
        /// </summary>
        protected virtual void OnParticipantConnected(string identity)
        {
            if (IsDeactivated) return;
            if (string.IsNullOrEmpty(identity)) return;

            var participant = TwilioVideoService?.CurrentRoom?.RemoteParticipants?.FirstOrDefault(x => x.Identity == identity);
            if (participant == null) return;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (_remoteParticipants.Any(x => x.TwilioParticipant == participant))
                {
                    return;
                }

                AddRemoteParticipant(participant);
            });
        }

        /// <summary>
        /// Nothing happens unless the identity can still be found in the room's list when the
        /// intent is processed. After the tile is removed, a room with no remote participants left
        /// finishes the call.
        /// </summary>
        protected virtual void OnParticipantDisconnected(string identity)
        {
            if (IsDeactivated) return;
            if (string.IsNullOrEmpty(identity)) return;

            var participant = TwilioVideoService?.CurrentRoom?.RemoteParticipants?.FirstOrDefault(x => x.Identity == identity);
            if (participant == null) return;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                RemoveRemoteParticipant(participant);

                // A null list and an empty list are treated the same: no one remains, so the call
                // ends.
                if (TwilioVideoService.CurrentRoom.RemoteParticipants == null || TwilioVideoService.CurrentRoom.RemoteParticipants.Count == 0)
                {
                    if (ViewModel.IsFinishedCall == false)
                    {
                        ViewModel.FinishCall(false);
                    }
                }
            });
        }

        /// <summary>
        /// Marks exactly the matching remote participant as dominant and clears the flag on all
        /// others. It then refreshes the large view, which changes only while nothing is pinned.
        /// </summary>
        protected virtual void OnDominantSpeakerChanged(string identity)
        {
            if (IsDeactivated) return;
            if (string.IsNullOrEmpty(identity)) return;

            var twilioParticipant = TwilioVideoService?.CurrentRoom?.RemoteParticipants?.FirstOrDefault(x => x.Identity == identity);
            if (twilioParticipant == null) return;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                var remoteParticipants = _remoteParticipants;
                for (var index = 0; index < remoteParticipants.Count; index++)
                {
                    var remoteParticipant = remoteParticipants[index];
                    remoteParticipant.DominantSpeaker = remoteParticipant.TwilioParticipant == twilioParticipant;
                }

                ShowDominantParticipantInLargeView();
            });
        }

        /// <summary>
        /// Dispatches by action string. The error extra is JSON that is deserialized only when
        /// present. The connect-failed and disconnected actions both end in
        /// OnTwilioConnectionFailed.
        /// </summary>
        private void ProcessIntentAction(Intent intent)
        {
            if (intent != null && intent.Action != null)
            {
                if (intent.Action == TwilioVideoService.Action.RoomConnected)
                {
                    OnRoomConnected();
                }
                else if (intent.Action == TwilioVideoService.Action.RoomConnectFieled)
                {
                    var errorJson = intent.GetStringExtra(TwilioVideoService.Extra.TwilioException);
                    var error = errorJson != null ? JsonConvert.DeserializeObject<TwilioVideoService.Error>(errorJson) : null;
                    OnTwilioConnectionFailed(error);
                }
                else if (intent.Action == TwilioVideoService.Action.RoomDisconnected)
                {
                    var errorJson = intent.GetStringExtra(TwilioVideoService.Extra.TwilioException);
                    var error = errorJson != null ? JsonConvert.DeserializeObject<TwilioVideoService.Error>(errorJson) : null;
                    OnTwilioConnectionFailed(error);
                }
                else if (intent.Action == TwilioVideoService.Action.ParticipantConnected)
                {
                    var identity = intent.GetStringExtra(TwilioVideoService.Extra.ParticipantIdentity);
                    OnParticipantConnected(identity);
                }
                else if (intent.Action == TwilioVideoService.Action.ParticipantDisconnected)
                {
                    var identity = intent.GetStringExtra(TwilioVideoService.Extra.ParticipantIdentity);
                    OnParticipantDisconnected(identity);
                }
                else if (intent.Action == TwilioVideoService.Action.DominantSpeakerChanged)
                {
                    var identity = intent.GetStringExtra(TwilioVideoService.Extra.ParticipantIdentity);
                    OnDominantSpeakerChanged(identity);
                }
            }
        }

        private void UpdateChatButton()
        {
            // The chat button container is shown only once the view model reports chat as ready.
            _lytChat.Visibility = ViewModel.IsChatReady ? ViewStates.Visible : ViewStates.Gone;
        }
        
        private void UpdateChatBadge()
        {
            _tvChatBadge.Visibility = ViewModel.ShowChatBadge ? ViewStates.Visible : ViewStates.Gone;
            // The badge text comes preformatted from the view model; the badge's visibility is
            // decided separately by ShowChatBadge.
            _tvChatBadge.Text = ViewModel.NewChatMessagesCountText;
        }

        /// <summary>
        /// Leaves fullscreen, slides the chat fragment into the overlay container, and records
        /// IsChatOpen, which ConfigWindow and OnCreate read back.
        /// </summary>
        private void ShowChat()
        {
            Window?.ClearFlags(WindowManagerFlags.Fullscreen | WindowManagerFlags.LayoutNoLimits);

            ShowOverlappedFragment(_chatFragment, ChatFragmentTag);
            ViewModel.IsChatOpen = true;
        }

        /// <summary>
        /// Pops the chat entry from the back stack and returns to fullscreen. The end-call button
        /// is made visible again.
        /// </summary>
        private void HideChat()
        {
            Window?.AddFlags(WindowManagerFlags.Fullscreen | WindowManagerFlags.LayoutNoLimits);

            HideOverlappedFragment(_chatFragment);
            ViewModel.IsChatOpen = false;

            _fabEndCall.Visibility = ViewStates.Visible;
        }

        private CallDialFragment CallDialFragment() =>
                SupportFragmentManager.Fragments?
                    .Where(f => f.Tag == CallDialFragmentTag)
                    .Select(f => f as CallDialFragment)
                    .FirstOrDefault()
                ?? new CallDialFragment();

        /// <summary>
        /// If a back-stack entry exists it is popped first, so the new fragment replaces the
        /// earlier one instead of stacking on it. The commit allows state loss, so it also works
        /// after the instance state has been saved.
        /// </summary>
        protected void ShowFragment(int placeholderId, Fragment fragment, string tag,
            int animEnter, int animExit, int animPopEnter, int animPopExit)
        {
            if (fragment == null) throw new ArgumentNullException(nameof(fragment));

            if (SupportFragmentManager.BackStackEntryCount > 0) SupportFragmentManager.PopBackStack();

            SupportFragmentManager.BeginTransaction()
                .SetCustomAnimations(animEnter, animExit, animPopEnter, animPopExit)
                .AddToBackStack(fragment.ToString())
                .Replace(placeholderId, fragment, tag)
                .CommitAllowingStateLoss();
        }

        /// <summary>
        /// Returns the first ChatFragment of this view-model type that matches the predicate (any,
        /// when the predicate is null), or a new instance if the fragment manager holds none.
        /// </summary>
        protected virtual ChatFragment<TCallProcessViewModel> GetChildFragment(Func<ChatFragment<TCallProcessViewModel>, bool> predicate = null) =>
            SupportFragmentManager.Fragments?
                .Where(f => f is ChatFragment<TCallProcessViewModel> && f != null)
                .Select(f => f as ChatFragment<TCallProcessViewModel>)
                .Where(f => predicate == null || predicate(f))
                .FirstOrDefault()
            ?? new ChatFragment<TCallProcessViewModel>();

        protected void ShowOverlappedFragment(Fragment fragment, string tag)
        {
            ShowFragment(Resource.Id.call_video_participant_overlapped_fragment_container,
                fragment, tag,
                Resource.Animation.slide_left_in, Resource.Animation.slide_right_out,
                Resource.Animation.fade_in, Resource.Animation.fade_out);
        }

        /// <summary>
        /// Pops the top back-stack entry, which is the one ShowFragment pushed for the overlay.
        /// </summary>
        private void HideOverlappedFragment(Fragment fragment)
        {
            if (SupportFragmentManager.BackStackEntryCount > 0) SupportFragmentManager.PopBackStack();
        }

        /// <summary>
        /// Runs once per room. Later calls return early while LocalParticipant is set. The tile is
        /// named "Me", uses the user's image at size 256, and is added to the strip with the same
        /// click handler as remote tiles.
        /// </summary>
        private void AddLocalParticipant(LorlaRio.LocalParticipant twilioParticipant)
        {
            if (IsDeactivated) return;
            if (LocalParticipant != null) return;
            
            LocalParticipant = new BLLocalParticipant(twilioParticipant, "Me", ViewModel.UserImageUrl(256)?.ToString());
            LocalParticipant.NetworkQualityLevelDidChange += LocalParticipantOnNetworkQualityLevelDidChange;

            _localVideoView = new VideoParticipantView(this);
            var lp = new LinearLayoutCompat.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            // Converts 4 dp to pixels for the vertical margins. For example, at a density of 2.0
            // this gives 8 px above and below.
            var margin = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 4F, Resources.DisplayMetrics);
            lp.SetMargins(0, margin, 0, margin);
            _localVideoView.LayoutParameters = lp;
            LocalParticipant.AddVideoView(_localVideoView);
            _participantsView.AddParticipantView(_localVideoView);

            _localVideoView.Click += VideoParticipantViewOnClick;
        }

        /// <summary>
        /// Ignores a participant that is already wrapped. Otherwise it wraps the participant, sets
        /// the dominant flag from the room, attaches the large view for the interlocutor, copies
        /// third-party data, adds a strip tile, and updates which tiles are visible.
        /// </summary>
        private void AddRemoteParticipant(LorlaRio.RemoteParticipant twilioParticipant)
        {
            if (_remoteParticipants.Any(x => x.TwilioParticipant == twilioParticipant))
            {
                return;
            }

            var participant = new BLRemoteParticipant(twilioParticipant);

            if (TwilioVideoService?.CurrentRoom != null)
            {
                participant.DominantSpeaker = participant.TwilioParticipant == TwilioVideoService.CurrentRoom.DominantSpeaker;
            }

            // The interlocutor's video goes straight into the large view, and the role label is
            // taken from the app type: a Requestor app shows the other side as "Interpreter".
            if (participant.Identity == ViewModel.InterlocutorDeviceId)
            {
                participant.AddVideoView(_largeVideoView);

                participant.Name = ViewModel.InterlocutorFullName;
                participant.Role = ApplicationSettings.ApplicationType == ApplicationType.Client ? "Interpreter" : "Requestor";
                participant.ImageUrl = ViewModel.InterlocutorImageUrl(256)?.ToString();

                // Removing the handler before adding it leaves a single subscription even if this
                // path runs again for the same wrapper.
                participant.PublishedVideoTrackEvent -= MainParticipantOnPublishedVideoTrackEvent;
                participant.PublishedVideoTrackEvent += MainParticipantOnPublishedVideoTrackEvent;
            }

            var thirdPartyParticipant = ViewModel.ThirdPartyParticipant(twilioParticipant.Identity);
            if (thirdPartyParticipant != null)
            {
                // Third-party data is attached when the view model knows this identity; this is
                // what the pin, mute and remove options in the bottom sheet depend on.
                participant.SetNorlaroThirdPartyParticipantData(thirdPartyParticipant);
            }

            _remoteParticipants.Add(participant);

            var newParticipantVideoView = new VideoParticipantView(this);
            var lp = new LinearLayoutCompat.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            var margin = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 4F, Resources.DisplayMetrics);
            lp.SetMargins(0, margin, 0, margin);
            newParticipantVideoView.LayoutParameters = lp;
            newParticipantVideoView.Click += VideoParticipantViewOnClick;

            participant.AddVideoView(newParticipantVideoView);
            _participantsView.AddParticipantView(newParticipantVideoView);

            UpdateRemoteParticipantViewsVisibility();
        }

        /// <summary>
        /// With exactly one remote participant, that participant already fills the large view, so
        /// remote strip tiles are hidden; the exception is when the local user is pinned. Example:
        /// one remote and no pin means hidden; one remote with the local user pinned, or two
        /// remotes, means shown. The local tile is never touched.
        /// </summary>
        private void UpdateRemoteParticipantViewsVisibility()
        {
            if (_remoteParticipants.Count == 1 && _pinnedParticipantIdentity != LocalParticipant?.Identity)
            {
                foreach (var participantView in _participantsView.VideoViews())
                {
                    if (participantView != _localVideoView)
                    {
                        _participantsView.HideParticipantView(participantView);
                    }
                }
            }
            else
            {
                foreach (var participantView in _participantsView.VideoViews())
                {
                    if (participantView != _localVideoView)
                    {
                        _participantsView.ShowParticipantView(participantView);
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes, drops the wrapper from the list, removes its strip tiles and disposes it.
        /// It then unpins if this participant was pinned and hands the large view to the next
        /// candidate.
        /// </summary>
        private void RemoveRemoteParticipant(LorlaRio.RemoteParticipant twilioParticipant)
        {
            if (IsDeactivated) return;

            var participant = _remoteParticipants.FirstOrDefault(x => x.TwilioParticipant == twilioParticipant);

            if (participant != null)
            {
                participant.PublishedVideoTrackEvent -= MainParticipantOnPublishedVideoTrackEvent;

                _remoteParticipants.Remove(participant);

                foreach (var view in participant.VideoViews)
                {
                    if (view is VideoParticipantView videoParticipantView)
                    {
                        videoParticipantView.Click -= VideoParticipantViewOnClick;

                        _participantsView.RemoveParticipantView(videoParticipantView);
                    }
                }

                participant.Dispose();

                // UnpinParticipant returns early here because this participant is no longer in the
                // list. The two calls below therefore still reassign the large view and the tile
                // visibility.
                if (participant.Identity == _pinnedParticipantIdentity)
                {
                    UnpinParticipant();
                }

                UpdateRemoteParticipantViewsVisibility();
                ShowDominantParticipantInLargeView();
            }
        }
        
        /// <summary>
        /// Builds an admit or remove card for a guest who is waiting to join; its actions go to the
        /// two confirmation handlers.
        /// </summary>
        private void AddParticipantConfirmation(ThirdPartyParticipant participant)
        {
            if (IsDeactivated) return;

            var participantConfirmationView = new ParticipantConfirmationView(this);
            var lp = new LinearLayoutCompat.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            var margin = (int) TypedValue.ApplyDimension(ComplexUnitType.Dip, 4F, Resources.DisplayMetrics);
            lp.SetMargins(0, margin, 0, margin);
            participantConfirmationView.LayoutParameters = lp;
            participantConfirmationView.SetParticipant(participant);
            participantConfirmationView.AdmitAction += ParticipantConfirmationViewOnAdmitAction;
            participantConfirmationView.RemoveAction += ParticipantConfirmationViewOnRemoveAction;

            _participantsView.AddParticipantConfirmationView(participantConfirmationView);
        }

        /// <summary>
        /// Looks up the card by participant id, detaches its handlers and removes it. An unknown id
        /// does nothing.
        /// </summary>
        private void RemoveParticipantConfirmation(int participantId)
        {
            if (IsDeactivated) return;

            var removedView = _participantsView.ParticipantConfirmationView(participantId);
            if (removedView != null)
            {
                removedView.AdmitAction -= ParticipantConfirmationViewOnAdmitAction;
                removedView.RemoveAction -= ParticipantConfirmationViewOnRemoveAction;

                _participantsView.RemoveParticipantConfirmationView(removedView);
            }
        }

        /// <summary>
        /// Brings the controls back and restarts their hide timer before showing a short Snackbar
        /// anchored to the root layout.
        /// </summary>
        private void ShowNotification(Notification notification)
        {
            if (notification == null) return;
            if (IsDeactivated) return;

            ShowCallControlsAndInformation();
            Snackbar.Make(_root, notification.Message, Snackbar.LengthShort).Show();
        }

        /// <summary>
        /// Records the identity first and then attaches the large view to this participant. The
        /// local user is named by full name in the message rather than as "Me".
        /// </summary>
        private void PinParticipant(IBLParticipant participant)
        {
            _pinnedParticipantIdentity = participant.Identity;

            participant.AddVideoView(_largeVideoView);

            var participantName = participant == LocalParticipant ? ViewModel.UserFullName : participant.Name;
            ShowNotification(new Notification($"{participantName} has been pinned into the main view."));

            UpdateRemoteParticipantViewsVisibility();
        }

        /// <summary>
        /// Clears the pin before looking the participant up. If that participant has already left,
        /// the method returns quietly and the caller is responsible for the large view.
        /// </summary>
        private void UnpinParticipant()
        {
            if (_pinnedParticipantIdentity == null) return;

            var unpinnedParticipantIdentity = _pinnedParticipantIdentity;

            _pinnedParticipantIdentity = null;

            var participant = Participant(unpinnedParticipantIdentity);
            if (participant == null) return;
            
            var participantName = participant == LocalParticipant ? ViewModel.UserFullName : participant.Name;
            ShowNotification(new Notification($"{participantName} has been unpinned from the main view."));

            ShowDominantParticipantInLargeView();

            UpdateRemoteParticipantViewsVisibility();
        }

        /// <summary>
        /// Does nothing while someone is pinned. Otherwise the candidate is chosen in this order:
        /// the dominant speaker, then the interlocutor, then the first remote. Example: remotes [B,
        /// I] with no dominant speaker gives I; with only [B], it gives B. With no remotes at all,
        /// the large view is left unchanged.
        /// </summary>
        private void ShowDominantParticipantInLargeView()
        {
            if (_pinnedParticipantIdentity != null) return;

            var participant = _remoteParticipants.FirstOrDefault(x => x.DominantSpeaker) ??
                              _remoteParticipants.FirstOrDefault(x => x.Identity == ViewModel.InterlocutorDeviceId) ??
                              _remoteParticipants.FirstOrDefault();

            participant?.AddVideoView(_largeVideoView);
        }

        /// <summary>
        /// Resolves an identity to the local participant or a remote wrapper. A null or empty
        /// identity returns null.
        /// </summary>
        private IBLParticipant Participant(string identity)
        {
            if (string.IsNullOrEmpty(identity)) return null;

            if (LocalParticipant?.Identity == identity)
            {
                return LocalParticipant;
            }
            else
            {
                return _remoteParticipants.FirstOrDefault(x => x.Identity == identity);
            }
        }

        /// <summary>
        /// Built lazily on first use and cached, so each share button gets its click handler only
        /// once. The sheet's peek uses a factor of 0.6.
        /// </summary>
        private BottomSheetDialog ShareCallBottomSheet()
        {
            if (_shareCallBottomSheetDialog != null) return _shareCallBottomSheetDialog;

            var shareCallBottomSheetView = LayoutInflater.Inflate(Resource.Layout.ShareCallBottomSheet, null);

            _btnShareCallDialForAudio = shareCallBottomSheetView.FindViewById<MaterialButton>(Resource.Id.btnShareCallDialForAudio);
            _btnShareCallDialForAudio.Click += BtnShareCallDialForAudioOnClick;

            _btnShareCallShareByEmail = shareCallBottomSheetView.FindViewById<MaterialButton>(Resource.Id.btnShareCallShareByEmail);
            _btnShareCallShareByEmail.Click += BtnShareCallShareByEmailOnClick;

            _btnShareCallShareLinkToCall = shareCallBottomSheetView.FindViewById<MaterialButton>(Resource.Id.btnShareCallShareLinkToCall);
            _btnShareCallShareLinkToCall.Click += BtnShareCallShareLinkToCallOnClick;

            _shareCallBottomSheetDialog = new BottomSheetDialog(this, Resource.Style.BottomSheetDialogTheme);
            _shareCallBottomSheetDialog.SetContentView(shareCallBottomSheetView);
            _shareCallBottomSheetDialog.SetOnShowListener(new DialogPeekHeight(0.6, this));

            return _shareCallBottomSheetDialog;
        }

        /// <summary>
        /// Unhooks every handler this activity attached, closes the service connection, clears the
        /// intent queue and participant list, and disposes the video views. The null checks let it
        /// run after a partial setup and run again from OnDestroy after CloseScreen.
        /// </summary>
        private void Destroy()
        {
            if (_callDialFragment != null)
            {
                _callDialFragment.Call -= CallDialFragmentOnCall;
            }

            if (_btnShareCallDialForAudio != null)
            {
                _btnShareCallDialForAudio.Click -= BtnShareCallDialForAudioOnClick;
            }

            if (_btnShareCallShareByEmail != null)
            {
                _btnShareCallShareByEmail.Click -= BtnShareCallShareByEmailOnClick;
            }

            if (_btnShareCallShareLinkToCall != null)
            {
                _btnShareCallShareLinkToCall.Click -= BtnShareCallShareLinkToCallOnClick;
            }

            if (_tapGesturesTimer != null)
            {
                _tapGesturesTimer.Stop();
                _tapGesturesTimer.Elapsed -= TapGesturesTimerOnElapsed;
            }

            if (_informationContainer != null)
            {
                _informationContainer.Click -= InformationContainerOnClick;
            }

            if (_controlsContainer != null)
            {
                _controlsContainer.Click -= ControlsContainerOnClick;
            }

            if (_fabFlip != null)
            {
                _fabFlip.Click -= FlipOnClick;
            }

            if (_fabAdd != null)
            {
                _fabAdd.Click -= FabAddOnClick;
            }

            if (_fabChat != null)
            {
                _fabChat.Click -= ChatOnClick;
            }

            if (_fabEndCall != null)
            {
                _fabEndCall.Click -= EndCallOnClick;
            }

            if (_fabPrivacyMode != null)
            {
                _fabPrivacyMode.Click -= PrivacyModeOnClick;
            }

            if (_fabMute != null)
            {
                _fabMute.Click -= MuteOnClick;
            }

            if (_fabSpeaker != null)
            {
                _fabSpeaker.Click -= SpeakerOnClick;
            }

            if (_chatFragment != null)
            {
                _chatFragment.CloseClick -= OnChatCloseClick;
                _chatFragment.ReleasePlayResources();
            }
            
            if (ViewModel != null)
            {
                ViewModel.CallFinished -= OnCallFinished;
                ViewModel.ThirdPartyParticipantUpdated -= ViewModelOnThirdPartyParticipantUpdated;
                ViewModel.ThirdPartyParticipantRemoved -= ViewModelOnThirdPartyParticipantRemoved;
            }

            if (_twilioServiceConnection != null)
            {
                _twilioServiceConnection.ServiceConnected -= OnTwilioServiceConnected;
                _twilioServiceConnection.ServiceDisconnected -= OnTwilioServiceDisconnected;
                _twilioServiceConnection.Close(this);
                _twilioServiceConnection = null;
            }

            if (_twilioServiceIntentActions != null)
            {
                _twilioServiceIntentActions.Clear();
                _twilioServiceIntentActions = null;
            }

            if (LocalParticipant != null)
            {
                LocalParticipant.NetworkQualityLevelDidChange -= LocalParticipantOnNetworkQualityLevelDidChange;
                LocalParticipant = null;
            }

            foreach (var participant in _remoteParticipants)
            {
                participant.PublishedVideoTrackEvent -= MainParticipantOnPublishedVideoTrackEvent;
            }

            _remoteParticipants.Clear();

            if (_participantsView != null)
            {
                _participantsView.Dispose();
                _participantsView = null;
            }

            if (_largeVideoView != null)
            {
                _largeVideoView.View.Touch -= LargeVideoOnTouch;

                _largeVideoView.Dispose();
                _largeVideoView = null;
            }
        }

        /// <summary>
        /// Cancels any running fade and restarts the hide timer, so the controls disappear five
        /// seconds after the last interaction. It does nothing once the call has finished.
        /// </summary>
        private void ShowCallControlsAndInformation()
        {
            if (IsDeactivated) return;
            if (ViewModel.IsFinishedCall) return;

            _tapGesturesTimer.Stop();
            _tapGesturesTimer.Start();

            if (_controlsAnimator != null)
            {
                _controlsAnimator.Cancel();
                _controlsAnimator = null;
            }

            if (_informationAnimator != null)
            {
                _informationAnimator.Cancel();
                _informationAnimator = null;
            }

            _controlsContainer.Visibility = ViewStates.Visible;
            _informationContainer.Visibility = ViewStates.Visible;

            // The listener is set to null because a ViewPropertyAnimator keeps its listener across
            // animations; otherwise the hide animation's end callback could set the containers to
            // Gone after this fade-in.
            _controlsAnimator = _controlsContainer.Animate()
                .Alpha(1f)
                .SetDuration(_animationSettings.Duration)
                .SetListener(null);
            _informationAnimator = _informationContainer.Animate()
                .Alpha(1f)
                .SetDuration(_animationSettings.Duration)
                .SetListener(null);
        }

        /// <summary>
        /// Stops the timer, fades both containers to transparent, and removes them from the layout
        /// when each fade ends.
        /// </summary>
        private void HideCallControlsAndInfrmation()
        {
            if (IsDeactivated) return;
            if (ViewModel.IsFinishedCall) return;

            _tapGesturesTimer.Stop();

            if (_controlsAnimator != null)
            {
                _controlsAnimator.Cancel();
                _controlsAnimator = null;
            }

            if (_informationAnimator != null)
            {
                _informationAnimator.Cancel();
                _informationAnimator = null;
            }

            _controlsAnimator = _controlsContainer.Animate()
                .Alpha(0f)
                .SetDuration(_animationSettings.Duration)
                .SetListener(new SimpleAnimatorListenerAdapter
                {
                    AnimationEnd = animation =>
                    {
                        // The end callback may fire after the activity has been deactivated, so it
                        // checks before touching the view.
                        if (IsDeactivated) return;

                        if (_controlsContainer != null)
                        {
                            _controlsContainer.Visibility = ViewStates.Gone;
                        }
                    }
                });
            _informationAnimator = _informationContainer.Animate()
                .Alpha(0f)
                .SetDuration(_animationSettings.Duration)
                .SetListener(new SimpleAnimatorListenerAdapter
                {
                    AnimationEnd = animation =>
                    {
                        if (IsDeactivated) return;

                        if (_informationContainer != null)
                        {
                            _informationContainer.Visibility = ViewStates.Gone;
                        }
                    }
                });
        }

        /// <summary>
        /// Does nothing here. Overrides receive the published-video-track events of the
        /// interlocutor, the only participant this handler is attached to.
        /// </summary>
        protected virtual void MainParticipantOnPublishedVideoTrackEvent(object sender, (LorlaRio.RemoteParticipant, LorlaRio.RemoteVideoTrackPublication) e)
        {
        }

        /// <summary>
        /// When the view model reports the call finished, the whole screen closes, including the
        /// service-side cleanup in CloseScreen.
        /// </summary>
        protected virtual void OnCallFinished(object sender, EventArgs e)
        {
            CloseScreen();
        }

        /// <summary>
        /// If the call already finished, the screen is closed. Otherwise the service is stored, a
        /// pending listener bind is done, an existing room is rendered, and queued intents are
        /// replayed in arrival order.
        /// </summary>
        protected virtual void OnTwilioServiceConnected(TwilioVideoService service)
        {
            if (IsDeactivated) return;

            if (ViewModel.IsFinishedCall)
            {
                CloseScreen();
            }
            else
            {
                TwilioVideoService = service;

                if (_subscribeToService)
                {
                    TwilioVideoService.BindListenerActivity(this);
                    _subscribeToService = false;
                }

                if (TwilioVideoService.CurrentRoom.IsNull() == false)
                {
                    OnRoomConnected();
                }

                while (_twilioServiceIntentActions.TryDequeue(out Intent intentAction))
                {
                    ProcessIntentAction(intentAction);
                }
            }
        }

        private void OnTwilioServiceDisconnected(TwilioVideoService service)
        {
            if (TwilioVideoService != null)
            {
                TwilioVideoService = null;
            }
        }

        /// <summary>
        /// Maps view-model property changes onto single controls instead of a full refresh. A
        /// change to the new-message text also plays a sound while chat is closed.
        /// </summary>
        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnModelPropertyChanged(sender, e);

            if (e.PropertyName == nameof(ViewModel.CallDuration))
            {
                _lblStatus.Text = ViewModel.CallDurationFormated;
            }
            else if (e.PropertyName == nameof(ViewModel.IsChatReady))
            {
                UpdateChatButton();
            }
            else if (e.PropertyName == nameof(ViewModel.NewChatMessagesCountText))
            {
                UpdateChatBadge();

                if (!ViewModel.IsChatOpen)
                {
                    _chatFragment.PlaySound();
                }
            }
            else if (e.PropertyName == nameof(CallProcessViewModelBase.CanAddThirdParty))
            {
                UpdateAddButtonUI();
            }
        }

        #region View Events

        /// <summary>
        /// Async void. A "Calling." note is shown, the number is dialed, a false result shows
        /// "Failed.", and then both the dial fragment and the share sheet close.
        /// </summary>
        private async void CallDialFragmentOnCall(string phone)
        {
            if (IsDeactivated) return;

            ShowNotification(new Notification("Calling."));
            var result = await ViewModel.ShareCallViewModel.Dial(phone);
            // Checked again after the await because the activity may have been torn down while the
            // dial was in progress.
            if (IsDeactivated) return;

            if (result == false)
            {
                ShowNotification(new Notification("Failed."));
            }

            _callDialFragment?.Dismiss();

            _shareCallBottomSheetDialog?.Dismiss();
        }

        /// <summary>
        /// Offers the call link through the system share chooser as plain text. A null link, or an
        /// exception while starting the chooser, shows "Failed.".
        /// </summary>
        private async void BtnShareCallShareLinkToCallOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;

            var result = await ViewModel.ShareCallViewModel.ShareLink();
            if (IsDeactivated) return;

            if (result != null)
            {
                var shareIntent = new Intent(Intent.ActionSend);
                shareIntent.SetType("text/plain");
                shareIntent.PutExtra(Intent.ExtraText, result);

                try
                {
                    StartActivity(Intent.CreateChooser(shareIntent, (string) null));
                }
                catch
                {
                    ShowNotification(new Notification("Failed."));
                }
            }
            else
            {
                ShowNotification(new Notification("Failed."));
            }
        }

        /// <summary>
        /// Like the link share, but the view model's subject and body go into the subject and text
        /// extras of the send intent.
        /// </summary>
        private async void BtnShareCallShareByEmailOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;

            var result = await ViewModel.ShareCallViewModel.ShareEmail();
            if (IsDeactivated) return;

            if (result != null)
            {
                var sendMailIntent = new Intent(Intent.ActionSend);
                sendMailIntent.SetType("text/plain");
                sendMailIntent.PutExtra(Intent.ExtraSubject, result.Subject);
                sendMailIntent.PutExtra(Intent.ExtraText, result.Body);

                try
                {
                    StartActivity(Intent.CreateChooser(sendMailIntent, (string) null));
                }
                catch
                {
                    ShowNotification(new Notification("Failed."));
                }
            }
            else
            {
                ShowNotification(new Notification("Failed."));
            }
        }

        private void BtnShareCallDialForAudioOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;
            // IsAdded prevents showing the dial fragment a second time while it is already
            // attached.
            if (_callDialFragment.IsAdded) return;
            _callDialFragment.Show(SupportFragmentManager, CallDialFragmentTag);
        }

        private void FabAddOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;
            var shareCallBottomSheet = ShareCallBottomSheet();
            // The share sheet is created lazily on first tap; a tap while it is already showing is
            // ignored.
            if (shareCallBottomSheet.IsShowing) return;
            shareCallBottomSheet.Show();
        }

        private void EndCallOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;

            ShowCallControlsAndInformation();

            // An ongoing call asks for confirmation through the view model; a call that has
            // already finished just closes the screen.
            if (ViewModel.IsFinishedCall == false)
            {
                ViewModel.FinishCallWithConfirmation();
            }
            else
            {
                CloseScreen();
            }
        }

        private void PrivacyModeOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;

            ShowCallControlsAndInformation();

            // The toggle runs only when a local video track exists, meaning after the room
            // connected; otherwise the tap only brings the controls back.
            var videoTrack = LocalParticipant?.LocalVideoTrack;
            if (videoTrack != null)
            {
                var enable = LocalParticipant.VideoEnabled;
                LocalParticipant.VideoEnabled = !enable;
            }
        }

        private void MuteOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;

            ShowCallControlsAndInformation();

            // Flips the local audio and refreshes the microphone icon. Without a local audio
            // track, nothing changes.
            var audioTrack = LocalParticipant?.LocalAudioTrack;
            if (audioTrack != null)
            {
                var enable = LocalParticipant.AudioEnabled;
                LocalParticipant.AudioEnabled = !enable;

                UpdateMutedUI();
            }
        }

        private void SpeakerOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;

            ShowCallControlsAndInformation();

            // Inverts the service's current speakerphone state. The icon is refreshed even without
            // a service, and then shows inactive and disabled.
            if (TwilioVideoService != null)
            {
                var speakerEnabled = !TwilioVideoService.IsSpeakerPhoneEnabled;
                TwilioVideoService.Speaker(speakerEnabled);
            }

            UpdateSpeakerUI();
        }

        private void FlipOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;

            ShowCallControlsAndInformation();

            TwilioVideoService?.FlipCamera();
        }

        protected void FinishCallWithConfirmation()
        {
            if (ViewModel.IsFinishedCall == false)
            {
                ViewModel.FinishCallWithConfirmation();
            }
            else
            {
                CloseScreen();
            }
        }

        private void ChatOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;

            ShowCallControlsAndInformation();
            ShowChat();
        }

        private void OnChatCloseClick(object sender, EventArgs e)
        {
            HideChat();
        }

        /// <summary>
        /// A guest who is already connected only gets fresh third-party data. A guest who is not
        /// connected gets a confirmation card while anonymous and requested; otherwise any card for
        /// that guest is removed. Any notification is then shown.
        /// </summary>
        private void ViewModelOnThirdPartyParticipantUpdated(object sender, (ThirdPartyParticipant, Notification) e)
        {
            if (IsDeactivated) return;

            var remoteParticipant = _remoteParticipants.FirstOrDefault(x => x.TwilioParticipant.Identity == e.Item1.Identity);

            if (remoteParticipant != null)
            {
                remoteParticipant.SetNorlaroThirdPartyParticipantData(e.Item1);
            }
            else
            {
                if (e.Item1.IsAnonymous == true && e.Item1.StatusId == ThirdPartyDialStatusEnum.Requested)
                {
                    AddParticipantConfirmation(e.Item1);
                }
                else
                {
                    RemoveParticipantConfirmation(e.Item1.ParticipantId);
                }
            }

            if (e.Item2 != null)
            {
                ShowNotification(e.Item2);
            }
        }

        /// <summary>
        /// A connected guest loses the video tile; otherwise any pending confirmation card is
        /// removed. The attached notification is shown either way.
        /// </summary>
        private void ViewModelOnThirdPartyParticipantRemoved(object sender, (ThirdPartyParticipant, Notification) e)
        {
            if (IsDeactivated) return;

            var remoteParticipant = _remoteParticipants.FirstOrDefault(x => x.TwilioParticipant.Identity == e.Item1.Identity);

            if (remoteParticipant != null)
            {
                RemoveRemoteParticipant(remoteParticipant.TwilioParticipant);
            }
            else
            {
                RemoveParticipantConfirmation(e.Item1.ParticipantId);
            }

            if (e.Item2 != null)
            {
                ShowNotification(e.Item2);
            }
        }

        /// <summary>
        /// Disables the button during the decline request and enables it again afterwards. The card
        /// is removed only on a true result, and ValidationHelper then reports any error.
        /// </summary>
        private async void ParticipantConfirmationViewOnRemoveAction(object sender, int e)
        {
            if (IsDeactivated) return;
            if (ViewModel.IsFinishedCall) return;

            var button = sender as MaterialButton;
            if (button != null)
            {
                button.Enabled = false;
            }

            var result = await ViewModel.ConfirmThirdPartyParticipant(e, false);

            if (IsDeactivated) return;
            if (ViewModel.IsFinishedCall) return;

            if (button != null)
            {
                button.Enabled = true;
            }

            if (result == true)
            {
                RemoveParticipantConfirmation(e);
            }

            ValidationHelper.CheckOrShowError();
        }

        /// <summary>
        /// Same flow as the decline handler, but it passes true to admit the guest.
        /// </summary>
        private async void ParticipantConfirmationViewOnAdmitAction(object sender, int e)
        {
            if (IsDeactivated) return;
            if (ViewModel.IsFinishedCall) return;

            var button = sender as MaterialButton;
            if (button != null)
            {
                button.Enabled = false;
            }

            var result = await ViewModel.ConfirmThirdPartyParticipant(e, true);

            if (IsDeactivated) return;
            if (ViewModel.IsFinishedCall) return;

            if (button != null)
            {
                button.Enabled = true;
            }

            if (result == true)
            {
                RemoveParticipantConfirmation(e);
            }

            ValidationHelper.CheckOrShowError();
        }

        /// <summary>
        /// Opens the options sheet only if at least one action is available. The pin label reads
        /// Unpin when this participant is the one pinned, and the mute label reads Unmute when
        /// their audio is off.
        /// </summary>
        private void VideoParticipantViewOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;
            if (ViewModel.IsFinishedCall) return;
            if (!(sender is VideoParticipantView participantView)) return;
            if (!(participantView.Participant is IBLParticipant participant)) return;
            if (!participant.PinActionAvailable && !participant.MuteActionAvailable && !participant.RemoveActionAvailable) return;

            if (participant.PinActionAvailable)
            {
                var isPinnedActionNow = _pinnedParticipantIdentity != participant.Identity;

                _btnParticipantPin.Text = Resources.GetString(isPinnedActionNow ? Resource.String.btnParticipantPin : Resource.String.btnParticipantUnpin);
                _btnParticipantPin.Visibility = ViewStates.Visible;
            }
            else
            {
                _btnParticipantPin.Visibility = ViewStates.Gone;
            }

            if (participant.MuteActionAvailable)
            {
                var isMuteActionNow = participant.AudioEnabled;

                _btnParticipantMute.Text = Resources.GetString(isMuteActionNow ? Resource.String.btnParticipantMute : Resource.String.btnParticipantUnmute);
                _btnParticipantMute.Visibility = ViewStates.Visible;
            }
            else
            {
                _btnParticipantMute.Visibility = ViewStates.Gone;
            }

            if (participant.RemoveActionAvailable)
            {
                _btnParticipantRemove.Visibility = ViewStates.Visible;
            }
            else
            {
                _btnParticipantRemove.Visibility = ViewStates.Gone;
            }

            // The identity is stored so that the sheet buttons act on this participant even after
            // the participant list changes.
            _participantIdentityToPerformAction = participant.Identity;

            _participantBottomSheetDialog.Show();
        }

        /// <summary>
        /// Hangs up through the third-party id. Participants without that id, or a finished call,
        /// make the method return before the dismissal below.
        /// </summary>
        private void BtnParticipantRemoveOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;
            if (_participantBottomSheetDialog == null) return;
            if (!_participantBottomSheetDialog.IsShowing) return;

            if (_participantIdentityToPerformAction != null)
            {
                var participant = Participant(_participantIdentityToPerformAction);
                
                if (participant != null)
                {
                    if (ViewModel.IsFinishedCall) return;
                    if (!participant.ThirdPartyParticipantId.HasValue) return;

                    ViewModel.HangUpThirdPartyAsync(participant.ThirdPartyParticipantId.Value);
                }
            }

            _participantBottomSheetDialog.Dismiss();
            _participantIdentityToPerformAction = null;
        }

        /// <summary>
        /// Passes the current audio state to the view model, so a participant with audio on is
        /// muted and one without is unmuted.
        /// </summary>
        private void BtnParticipantMuteOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;
            if (_participantBottomSheetDialog == null) return;
            if (!_participantBottomSheetDialog.IsShowing) return;

            if (_participantIdentityToPerformAction != null)
            {
                var participant = Participant(_participantIdentityToPerformAction);
                
                if (participant != null)
                {
                    if (ViewModel.IsFinishedCall) return;
                    if (!participant.ThirdPartyParticipantId.HasValue) return;

                    var isMuteActionNow = participant.AudioEnabled;

                    ViewModel.MuteThirdPartyAsync(isMuteActionNow, participant.ThirdPartyParticipantId.Value);
                }
            }

            _participantBottomSheetDialog.Dismiss();
            _participantIdentityToPerformAction = null;
        }

        /// <summary>
        /// Compares the captured identity with the pinned one again to decide the action. The same
        /// participant unpins, and anyone else is pinned in place of the current pin.
        /// </summary>
        private void BtnParticipantPinOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;
            if (_participantBottomSheetDialog == null) return;
            if (!_participantBottomSheetDialog.IsShowing) return;

            if (_participantIdentityToPerformAction != null)
            {
                var isPinnedActionNow = _pinnedParticipantIdentity != _participantIdentityToPerformAction;

                if (ViewModel.IsFinishedCall) return;

                if (isPinnedActionNow)
                {
                    var participant = Participant(_participantIdentityToPerformAction);
                    if (participant != null)
                    {
                        PinParticipant(participant);
                    }
                }
                else
                {
                    UnpinParticipant();
                }
            }

            _participantBottomSheetDialog.Dismiss();
            _participantIdentityToPerformAction = null;
        }

        private void BtnParticipantCancelOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;
            if (_participantBottomSheetDialog == null) return;
            if (!_participantBottomSheetDialog.IsShowing) return;

            _participantBottomSheetDialog.Dismiss();
        }

        /// <summary>
        /// The timer's Elapsed handler runs off the UI thread, so the hide is posted to the main
        /// thread.
        /// </summary>
        private void TapGesturesTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(HideCallControlsAndInfrmation);
        }

        private void ControlsContainerOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;
            ShowCallControlsAndInformation();
        }
        
        private void InformationContainerOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;
            ShowCallControlsAndInformation();
        }

        /// <summary>
        /// Every touch on the large view shows the controls and is also fed to the gesture
        /// detector, which reports double taps.
        /// </summary>
        private void LargeVideoOnTouch(object sender, View.TouchEventArgs e)
        {
            if (IsDeactivated) return;

            ShowCallControlsAndInformation();
            _primaryVideoGestureDetector?.OnTouchEvent(e.Event);
        }

        private void PrimaryVideoOnDoubleTap()
        {
            if (IsDeactivated) return;

            // A double tap on the large view zooms its video.
            _largeVideoView.Zoom();
        }
        
        private void LocalParticipantOnNetworkQualityLevelDidChange(object sender, (LorlaRio.LocalParticipant, LorlaRio.NetworkQualityLevel) e)
        {
            if (IsDeactivated) return;

            // Network quality levels zero to two produce a warning; level zero is reported as no
            // connection, and levels one and two as a poor connection.
            if (e.Item2 == LorlaRio.NetworkQualityLevel.NetworkQualityLevelZero ||
                e.Item2 == LorlaRio.NetworkQualityLevel.NetworkQualityLevelOne ||
                e.Item2 == LorlaRio.NetworkQualityLevel.NetworkQualityLevelTwo)
            {
                var message = e.Item2 == LorlaRio.NetworkQualityLevel.NetworkQualityLevelZero ?
                    "No connection. You may experience interruptions to call." :
                    "Poor connection. You may experience interruptions to call.";
                ShowNotification(new Notification(message));
            }
        }
        #endregion
    }
}
