/*
 * Drives the in-progress call screen. It takes a call view model and a voice service from the host
 * activity, inflates the call layout, and keeps the labels, mute and speaker toggles, participant
 * avatars, poor-connection banner, chat button and add-participant button in step with that model.
 * Model property changes and third-party participant events are subscribed from OnStart to OnStop,
 * and checkbox listeners from OnResume to OnPause. Nearly every update first checks IsDeactivated,
 * so late events and finished awaits do nothing once the fragment is gone or the model is
 * destroyed. Chat and the dial dialog are separate fragments, found by tag in the FragmentManager
 * or created new; chat slides over the screen through the back stack, and the dial dialog's Call
 * event starts a dial through the model's ShareCallViewModel.
 */
using System;
using System.Linq;
using Fragment = Android.Support.V4.App.Fragment;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.Design.Widget;
using Android.Support.Transitions;
using Android.Support.V7.Widget;
using TORRINOR.Mobile.Android.Animation;
using TORRINOR.Mobile.Android.Animation.Interfaces;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Screens.CurrentCall;
using TORRINOR.Mobile.Android.Screens.CurrentCall.Fragments;
using TORRINOR.Mobile.Android.Screens.CurrentCall.Interfaces;
using TORRINOR.Mobile.Android.Screens.Views;
using TORRINOR.Mobile.Android.Services.Twilio;
using TORRINOR.Mobile.Domain;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.CurrentCall;
using TORRINOR.Mobile.UIController.Models;
using TwilioVoice;

namespace TORRINOR.Mobile.Android.Screens.Fragments.Base
{

    /// <summary>
    /// The type parameter binds the screen and its chat fragment to one concrete call view model.
    /// The host's model is cast to it, so a model of another type leaves ViewModel null and the
    /// screen inert.
    /// </summary>
    public class CallInProgressFragment<TCallProcessViewModel> : Fragment
        where TCallProcessViewModel : CallProcessViewModelBase
    {
        /// <summary>
        /// Each tag is the constant's own name. The tags are how existing chat and dial fragments
        /// are found again in the FragmentManager instead of being created twice.
        /// </summary>
        private const string ChatFragmentTag = nameof(ChatFragmentTag);
        private const string CallDialFragmentTag = nameof(CallDialFragmentTag);

        LinearLayoutCompat _vCallMayBeRecorded;

        TextView _lblLanguages;
        TextView _lblServiceType;
        TextView _lblDuration;
        CheckBox _cbMute;
        CheckBox _cbSpeaker;
        AppCompatButton _btnCancelCall;
        AppCompatImageButton _btnAdd;

        View _lytChat;
        AppCompatTextView _tvChatBadge;

        private ChatFragment<TCallProcessViewModel> _chatFragment;
        CallDialFragment _callDialFragment;

        VoiceParticipantsView _participantsView;

        /// <summary>
        /// _mainParticipantView is built in code for the other party and placed in the participants
        /// row, while _mainUserView is the layout's own view for the local user.
        /// </summary>
        VoiceParticipantView _mainParticipantView;
        FrameLayout _vMainUserContainer;
        VoiceParticipantView _mainUserView;

        BannerView _poorConnectionView;

        private readonly IAnimationSettings _animationSettings = new AnimationSettings();

        public TCallProcessViewModel ViewModel { get; private set; }

        /// <summary>
        /// True when there is no model, the model is destroyed, or the fragment is not added, is
        /// being removed or is detached. Handlers and async continuations test this before touching
        /// views or the model.
        /// </summary>
        public bool IsDeactivated => ViewModel == null || ViewModel.IsDestroyed || !IsAdded || IsRemoving || IsDetached;


        /// <summary>
        /// Raised by the cancel button. The fragment does not end the call itself; the host must
        /// react to this event.
        /// </summary>
        public event Action CancelButtonClick;

        TwilioVoiceService TwilioVoiceService { get; set; }

        /// <summary>
        /// Runs before OnCreateView in the fragment lifecycle, so the model read here is the one
        /// handed to the chat fragment there.
        /// </summary>
        public override void OnAttach(global::Android.Content.Context context)
        {
            base.OnAttach(context);
            if (context is ICallProcessViewModelProvider callProcessViewModelProvider)
            {
                var callProcessViewModel = callProcessViewModelProvider.CallProcessViewModel();
                if (callProcessViewModel != null)
                {
                    // 'as' gives null when the provider's model is not TCallProcessViewModel, so
                    // this can replace an earlier model with null. A null from the provider is
                    // skipped instead.
                    ViewModel = callProcessViewModel as TCallProcessViewModel;
                }
            }
            if (context is ITwilioVoiceServiceProvider twilioVoiceServiceProvider)
            {
                TwilioVoiceService = twilioVoiceServiceProvider.TwilioVoiceService;
            }
        }

        /// <summary>
        /// Repeats the lookup against Activity after OnCreateView has run. The result replaces
        /// ViewModel but is not passed to the chat fragment, which keeps the model it received in
        /// OnCreateView.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            if (Activity is ICallProcessViewModelProvider callProcessViewModelProvider)
            {
                var callProcessViewModel = callProcessViewModelProvider.CallProcessViewModel();
                if (callProcessViewModel != null)
                {
                    ViewModel = callProcessViewModel as TCallProcessViewModel;
                }
            }

            if (Activity is ITwilioVoiceServiceProvider twilioVoiceServiceProvider)
            {
                TwilioVoiceService = twilioVoiceServiceProvider.TwilioVoiceService;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_current_call, container, false);

            _vCallMayBeRecorded = view.FindViewById<LinearLayoutCompat>(Resource.Id.vCallMayBeRecorded);
            _lblLanguages = view.FindViewById<TextView>(Resource.Id.lbl_languages);
            _lblServiceType = view.FindViewById<TextView>(Resource.Id.lbl_service_type);
            _lblDuration = view.FindViewById<TextView>(Resource.Id.lbl_duration);

            _cbMute = view.FindViewById<CheckBox>(Resource.Id.cb_mute);
            _cbSpeaker = view.FindViewById<CheckBox>(Resource.Id.cb_speaker);
            _btnCancelCall = view.FindViewById<AppCompatButton>(Resource.Id.btn_cancel_call);

            _lytChat = view.FindViewById<View>(Resource.Id.lyt_chat);
            _tvChatBadge = view.FindViewById<AppCompatTextView>(Resource.Id.tv_chat_badge);

            _btnAdd = view.FindViewById<AppCompatImageButton>(Resource.Id.btn_add);
            _btnAdd.Click += BtnAddOnClick;

            // Looks in the parent FragmentManager for a chat fragment with ChatFragmentTag so an
            // existing instance is reused. Otherwise a new one is created but not yet added.
            _chatFragment = GetChildFragment(f => f.Tag == ChatFragmentTag);
            _chatFragment.CloseClick += OnChatCloseClick;
            _chatFragment.ViewModel = ViewModel;

            if (!Branding.Enabled)
            {
                view.SetBackgroundResource(Resource.Color.medical_interpreters_blue);
            }

            _btnCancelCall.Click += OnCancelCallClick;
            _lytChat.Click += OnChatClick;

            _vMainUserContainer = view.FindViewById<FrameLayout>(Resource.Id.vMainUserContainer);
            _mainUserView = view.FindViewById<VoiceParticipantView>(Resource.Id.vMainUser);

            _poorConnectionView = view.FindViewById<BannerView>(Resource.Id.vPoorConnection);
            _poorConnectionView.HeaderText = "No connection";
            _poorConnectionView.MessageText = "You may experience interruptions to call.";

            // The participants row must exist before AddMainInterlocutor, which puts the other
            // party's avatar into it.
            _participantsView = new VoiceParticipantsView(view.FindViewById(Resource.Id.lytParticipants));

            AddMainInterlocutor();

            UpdateChatButton();
            UpdateChatBadge();

            // Reopens the chat overlay when the model says chat was open, for example when the
            // view is recreated during a chat.
            if (ViewModel?.IsChatOpen == true)
            {
                ShowOverlappedFragment(_chatFragment, ChatFragmentTag);
            }

            // The dial dialog is found by its tag or created new. It is only shown from
            // BtnAddOnClick.
            _callDialFragment = CallDialFragment();
            _callDialFragment.Call += CallDialFragmentOnCall;

            return view;
        }

        /// <summary>
        /// Model subscriptions live from OnStart to OnStop and must stay paired with the removals
        /// there. Otherwise a stopped fragment keeps receiving events and stays referenced by the
        /// model's delegates.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            if (ViewModel != null)
            {
                ViewModel.PropertyChanged += ViewModelOnModelPropertyChanged;
                ViewModel.ThirdPartyParticipantUpdated += ViewModelOnThirdPartyParticipantUpdated;
                ViewModel.ThirdPartyParticipantRemoved += ViewModelOnThirdPartyParticipantRemoved;
            }

            UpdateUI();
        }

        public override void OnResume()
        {
            base.OnResume();
            // Checkbox listeners are attached only while resumed, so the Checked values UpdateUI
            // writes during OnStart are not echoed back into the model.
            _cbMute.CheckedChange += OnMuteButtonCheckedChange;
            _cbSpeaker.CheckedChange += OnSpeakerButtonCheckedChange;
            UpdateUI();
        }

        public override void OnPause()
        {
            base.OnPause();
            _cbMute.CheckedChange -= OnMuteButtonCheckedChange;
            _cbSpeaker.CheckedChange -= OnSpeakerButtonCheckedChange;
        }

        public override void OnStop()
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModelOnModelPropertyChanged;
                ViewModel.ThirdPartyParticipantUpdated -= ViewModelOnThirdPartyParticipantUpdated;
                ViewModel.ThirdPartyParticipantRemoved -= ViewModelOnThirdPartyParticipantRemoved;
            }

            base.OnStop();
        }

        public override void OnDestroy()
        {
            // Each release is null-checked because OnDestroy can run for an instance whose view
            // was never created.
            if (_chatFragment != null)
            {
                _chatFragment.CloseClick -= OnChatCloseClick;
                _chatFragment.ReleasePlayResources();
            }

            if (_btnCancelCall != null)
            {
                _btnCancelCall.Click -= OnCancelCallClick;
            }

            if (_lytChat != null)
            {
                _lytChat.Click -= OnChatClick;
            }

            if (_callDialFragment != null)
            {
                _callDialFragment.Call -= CallDialFragmentOnCall;
            }

            if (_btnAdd != null)
            {
                _btnAdd.Click -= BtnAddOnClick;
            }

            if (_participantsView != null)
            {
                _participantsView.Dispose();
                _participantsView = null;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// Full refresh from the model, run from OnStart and OnResume. Each helper keeps its own
        /// IsDeactivated check because most are also called alone from events.
        /// </summary>
        public void UpdateUI()
        {
            if (IsDeactivated) return;

            _cbMute.Checked = ViewModel.IsMuted;
            _cbSpeaker.Checked = ViewModel.IsInSpeakerMode;
            _lblServiceType.Text = ViewModel.ServiceTypeFormated;
            _lblLanguages.Text = ViewModel.LanguagesFormated;

            UpdateMainUserUI();
            UpdateMainInterlocutorUI();
            UpdatePoorConnectionUI();
            UpdateThirdPartyParticipants();
            UpdateChatButton();
            UpdateChatBadge();
            UpdateAddButtonUI();
            UpdateDudationUI();

            // The recording warning row is collapsed entirely rather than hidden, so it takes no
            // space when the model does not ask for it.
            _vCallMayBeRecorded.Visibility = ViewModel.ShowCallMayBeRecordedWarning ? ViewStates.Visible : ViewStates.Gone;
        }

        void UpdateMainUserUI()
        {
            if (IsDeactivated) return;

            if (_mainUserView == null)
                return;

            var data = new UserAvatarModel
            {
                Identification = ViewModel.UserFullName,
                ImageUrl = ViewModel.UserImageUrl(256)?.ToString()
            };

            _mainUserView?.SetData(data);
        }

        void UpdateMainInterlocutorUI()
        {
            if (IsDeactivated) return;

            if (_mainParticipantView == null)
                return;

            var data = new UserAvatarModel
            {
                Identification = ViewModel.InterlocutorFullName,
                ImageUrl = ViewModel.InterlocutorImageUrl(256)?.ToString()
            };

            _mainParticipantView?.SetData(data);
        }

        void UpdatePoorConnectionUI()
        {
            if (IsDeactivated) return;

            if (_poorConnectionView == null)
                return;

            // The banner is shown only while the current Twilio call lists WarnLowMos among its
            // quality warnings. No service, no call, no warning list, or a list without that
            // warning all hide it. Example: with warnings {WarnLowMos} and the banner Gone, the
            // banner animates in and the method returns; with an empty list the code falls through
            // and the banner animates out.
            var call = TwilioVoiceService?.Call;
            if (call?.CallQualityWarnings != null)
            {
                var poorConnection = call.CallQualityWarnings.Any(x => x == TwilioVoice.Call.CallQualityWarning.WarnLowMos);
                if (poorConnection)
                {
                    if (_poorConnectionView.Visibility != ViewStates.Visible)
                    {
                        // The transition starts only when visibility really changes, so repeated
                        // refreshes do not restart the animation on the container.
                        TransitionManager.BeginDelayedTransition(_vMainUserContainer);
                        _poorConnectionView.Visibility = ViewStates.Visible;
                    }
                    return;
                }
            }

            if (_poorConnectionView.Visibility != ViewStates.Gone)
            {
                TransitionManager.BeginDelayedTransition(_vMainUserContainer);
                _poorConnectionView.Visibility = ViewStates.Gone;
            }
        }

        void UpdateChatButton()
        {
            if (IsDeactivated) return;
            // The chat entry is collapsed until the model reports chat as ready.
            _lytChat.Visibility = ViewModel.IsChatReady ? ViewStates.Visible : ViewStates.Gone;
        }

        void UpdateChatBadge()
        {
            if (IsDeactivated) return;
            // The badge text and visibility come from separate model values, so the text is set
            // even while the badge is hidden.
            _tvChatBadge.Visibility = ViewModel.ShowChatBadge ? ViewStates.Visible : ViewStates.Gone;
            _tvChatBadge.Text = ViewModel.NewChatMessagesCountText;
        }

        CallDialFragment CallDialFragment()
        {
            // A fragment with the dial tag that is not a CallDialFragment turns into null through
            // 'as', which also leads to a new instance.
            var fragment = FragmentManager.Fragments?
                               .Where(f => f.Tag == CallDialFragmentTag)
                               .Select(f => f as CallDialFragment)
                               .FirstOrDefault()
                           ?? new CallDialFragment();
            return fragment;
        }

        void ShowNotification(Notification notification)
        {
            // A null notification is ignored. Otherwise the message is shown briefly as a Snackbar
            // on this fragment's root view.
            if (notification == null) return;

            if (IsDeactivated) return;

            Snackbar.Make(View, notification.Message, Snackbar.LengthShort)
                .Show();
        }

        void UpdateAddButtonUI()
        {
            if (IsDeactivated) return;

            _btnAdd.Visibility = ViewModel.CanAddThirdParty ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Replaces whatever is in the placeholder and records the step on the back stack under the
        /// fragment's ToString, so a later PopBackStack reverses it with the pop animations.
        /// CommitAllowingStateLoss avoids an exception when this runs after state is saved, but
        /// then the change may not survive a restore.
        /// </summary>
        void ShowFragment(int placeholderId, Fragment fragment, string tag, int animEnter, int animExit, int animPopEnter, int animPopExit)
        {
            if (fragment == null) throw new ArgumentNullException(nameof(fragment));
            FragmentManager.BeginTransaction()
                .SetCustomAnimations(animEnter, animExit, animPopEnter, animPopExit)
                .AddToBackStack(fragment.ToString())
                .Replace(placeholderId, fragment, tag)
                .CommitAllowingStateLoss();
        }

        protected virtual ChatFragment<TCallProcessViewModel> GetChildFragment(Func<ChatFragment<TCallProcessViewModel>, bool> predicate = null)
        {
            // A null predicate accepts the first chat fragment of this exact generic type. The
            // method is protected virtual, so a subclass can change the lookup.
            var fragment = FragmentManager.Fragments?.OfType<ChatFragment<TCallProcessViewModel>>().FirstOrDefault(f => predicate == null || predicate(f))
                           ?? new ChatFragment<TCallProcessViewModel>();
            return fragment;
        }

        protected void ShowOverlappedFragment(Fragment fragment, string tag)
        {
            ShowFragment(Resource.Id.fragmentPlaceholderOverlapped, fragment, tag, Resource.Animation.quick_slide_in, Resource.Animation.quick_slide_out,
                Resource.Animation.quick_back_slide_in, Resource.Animation.quick_back_slide_out);
        }

        /// <summary>
        /// Pops the top entry of the FragmentManager back stack, whatever it is. It returns false
        /// when the stack is empty, so a caller can tell that nothing was closed.
        /// </summary>
        protected bool HideOverlappedFragment()
        {
            if (FragmentManager.BackStackEntryCount > 0)
            {
                FragmentManager.PopBackStack();
                return true;
            }
            return false;
        }

        void UpdateThirdPartyParticipants()
        {
            if (IsDeactivated) return;

            // Once the call has finished, participant views are left as they are.
            if (ViewModel.IsFinishedCall) return;

            // Each model participant is matched to a view by number, and unknown numbers get a new
            // view. Views whose participant is no longer listed are removed only by the Removed
            // event or a hang-up.
            foreach (var participant in ViewModel.ThirdPartyParticipants())
            {
                UpdateThirdPartyParticipant(participant);
            }
        }

        void UpdateThirdPartyParticipant(ThirdPartyParticipant participant)
        {
            if (IsDeactivated) return;

            if (ViewModel.IsFinishedCall) return;

            // Third-party views are keyed by the participant's number, stored as the avatar
            // model's Identification.
            var thirdPartyParticipantView =
                _participantsView.ParticipantViews().FirstOrDefault(x => x.Model.Identification == participant.Number);
            if (thirdPartyParticipantView == null)
            {
                AddThirdPartyParticipant(participant);
            }
            else
            {
                // Mute is offered only for a Connected status, and hang-up is always allowed, the
                // same as when the view was first added.
                thirdPartyParticipantView.SetData(new UserAvatarModel
                {
                    Identification = participant.Number,
                    StatusMessage = participant.ConnectionStatus,
                    CanMute = participant.StatusId == ThirdPartyDialStatusEnum.Connected,
                    CanHangUp = true,
                    IsMuted = participant.IsMuted
                });
            }
        }

        void AddMainInterlocutor()
        {
            if (IsDeactivated) return;

            // Only one main interlocutor view is created per fragment instance. Later changes to
            // name or image go through UpdateMainInterlocutorUI.
            if (_mainParticipantView != null)
                return;

            var data = new UserAvatarModel
            {
                Identification = ViewModel.InterlocutorFullName,
                ImageUrl = ViewModel.InterlocutorImageUrl(256)?.ToString()
            };

            _mainParticipantView = new VoiceParticipantView(Activity);
            _mainParticipantView.SetData(data);
            // Width wraps the avatar and height fills the participants row; the same layout is
            // used for third-party views.
            var lp = new LinearLayoutCompat.LayoutParams(
                ViewGroup.LayoutParams.WrapContent,
                ViewGroup.LayoutParams.MatchParent);
            _mainParticipantView.LayoutParameters = lp;

            _participantsView.AddParticipantView(_mainParticipantView);
        }

        void AddThirdPartyParticipant(ThirdPartyParticipant participant)
        {
            if (IsDeactivated) return;

            if (ViewModel.IsFinishedCall) return;

            var thirdPartyParticipantView = new VoiceParticipantView(Activity);
            thirdPartyParticipantView.SetData(new UserAvatarModel
            {
                Identification = participant.Number,
                StatusMessage = participant.ConnectionStatus,
                CanMute = participant.StatusId == ThirdPartyDialStatusEnum.Connected,
                CanHangUp = true,
                IsMuted = participant.IsMuted
            });
            var lp = new LinearLayoutCompat.LayoutParams(
                ViewGroup.LayoutParams.WrapContent,
                ViewGroup.LayoutParams.MatchParent);
            thirdPartyParticipantView.LayoutParameters = lp;
            // These subscriptions are undone in RemoveThirdPartyParticipant before the view leaves
            // the row.
            thirdPartyParticipantView.HangUp += ThirdPartyParticipantViewOnHangUp;
            thirdPartyParticipantView.Mute += ThirdPartyParticipantViewOnMute;

            _participantsView.AddParticipantView(thirdPartyParticipantView);
        }

        void RemoveThirdPartyParticipant(ThirdPartyParticipant participant)
        {
            if (IsDeactivated) return;

            if (ViewModel.IsFinishedCall) return;

            var thirdPartyParticipantView =
                _participantsView.ParticipantViews().FirstOrDefault(x => x.Model.Identification == participant.Number);
            if (thirdPartyParticipantView != null)
            {
                thirdPartyParticipantView.HangUp -= ThirdPartyParticipantViewOnHangUp;
                thirdPartyParticipantView.Mute -= ThirdPartyParticipantViewOnMute;

                _participantsView.RemoveParticipantView(thirdPartyParticipantView);
            }
        }

        /// <summary>
        /// Runs on every CallDuration change from the model and refreshes both the call timer and
        /// each third-party status line.
        /// </summary>
        void UpdateDudationUI()
        {
            if (IsDeactivated) return;

            if (ViewModel.IsFinishedCall) return;

            _lblDuration.Text = ViewModel.CallDurationFormated;

            UpdateThirdPartyDialDurationUI();
        }

        void UpdateThirdPartyDialDurationUI()
        {
            if (IsDeactivated) return;

            if (ViewModel.IsFinishedCall) return;

            // The main interlocutor's view is visited too, but its Identification is a full name,
            // so it matches a participant only if a number equals that name. Only the status text
            // is touched here, not mute or hang-up state.
            foreach (var thirdPartyParticipantView in _participantsView.ParticipantViews())
            {
                var participant =
                    ((CallProcessViewModelBase)ViewModel)?.ThirdPartyParticipants().FirstOrDefault(x => x.Number == thirdPartyParticipantView.Model.Identification);
                if (participant != null)
                {
                    thirdPartyParticipantView?.SetStatus(participant.ConnectionStatus);
                }
            }
        }

        async void ThirdPartyParticipantViewOnMute(object sender, EventArgs e)
        {
            if (IsDeactivated) return;

            if (ViewModel.IsFinishedCall) return;

            if (sender is VoiceParticipantView thirdPartyParticipantView)
            {
                var participant =
                    ViewModel.ThirdPartyParticipants().FirstOrDefault(x => x.Number == thirdPartyParticipantView.Model.Identification);
                if (participant != null)
                {
                    // Toggles from the model's current state, not from the view's. Example:
                    // IsMuted false sends MuteThirdPartyAsync(true, id) and then marks the view
                    // muted.
                    var isMuted = participant.IsMuted;
                    await ViewModel.MuteThirdPartyAsync(!isMuted, participant.ParticipantId);
                    // The fragment may stop or the call may end during the await, so both checks
                    // repeat before the view is touched.
                    if (IsDeactivated) return;
                    if (ViewModel.IsFinishedCall) return;
                    thirdPartyParticipantView?.SetMuted(!isMuted);
                }
            }
        }

        async void ThirdPartyParticipantViewOnHangUp(object sender, EventArgs e)
        {
            if (IsDeactivated) return;

            if (ViewModel.IsFinishedCall) return;
            if (sender is VoiceParticipantView thirdPartyParticipantView)
            {
                var participant =
                    ViewModel.ThirdPartyParticipants().FirstOrDefault(x => x.Number == thirdPartyParticipantView.Model.Identification);
                if (participant != null)
                {
                    // The view is removed before the hang-up request is awaited, so it disappears
                    // at once whatever the request's outcome.
                    RemoveThirdPartyParticipant(participant);
                    await ((CallProcessViewModelBase)ViewModel)?.HangUpThirdPartyAsync(participant.ParticipantId);
                }
            }
        }

        /// <summary>
        /// Passes the participant to UpdateThirdPartyParticipant, which adds a view for a new
        /// number or refreshes the existing one.
        /// </summary>
        void ViewModelOnThirdPartyParticipantUpdated(object sender, (ThirdPartyParticipant item1, Notification item2) e)
        {
            if (IsDeactivated) return;

            if (ViewModel.IsFinishedCall) return;
            UpdateThirdPartyParticipant(e.item1);
        }

        /// <summary>
        /// Passes the participant to RemoveThirdPartyParticipant, which detaches the view's
        /// handlers and removes it if a view with that number exists.
        /// </summary>
        void ViewModelOnThirdPartyParticipantRemoved(object sender, (ThirdPartyParticipant item1, Notification item2) e)
        {
            if (IsDeactivated) return;

            if (ViewModel.IsFinishedCall) return;
            RemoveThirdPartyParticipant(e.item1);
        }

        void BtnAddOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated) return;

            // IsAdded stops a second tap from showing the same dialog instance while it is already
            // open.
            if (_callDialFragment.IsAdded)
                return;
            _callDialFragment.Show(FragmentManager, CallDialFragmentTag);
        }

        void OnMuteButtonCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (IsDeactivated) return;

            // If the model raises PropertyChanged for IsMuted, the handler below writes back the
            // same Checked value, so no further change follows.
            ViewModel.IsMuted = e.IsChecked;
        }

        void OnSpeakerButtonCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (IsDeactivated) return;

            ViewModel.IsInSpeakerMode = e.IsChecked;
        }

        void OnCancelCallClick(object sender, EventArgs e)
        {
            // Only raises the event; no model state is changed here.
            CancelButtonClick?.Invoke();
        }

        /// <summary>
        /// Sends each changed property to the narrowest update. Properties not listed here are
        /// picked up only by the next full UpdateUI.
        /// </summary>
        void ViewModelOnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (IsDeactivated) return;

            if (e.PropertyName == nameof(ViewModel.CallDuration))
            {
                UpdateDudationUI();
            }
            else if (e.PropertyName == nameof(ViewModel.IsMuted))
            {
                _cbMute.Checked = ViewModel.IsMuted;
            }
            else if (e.PropertyName == nameof(ViewModel.IsInSpeakerMode))
            {
                _cbSpeaker.Checked = ViewModel.IsInSpeakerMode;
            }
            else if (e.PropertyName == nameof(ViewModel.IsChatReady))
            {
                UpdateChatButton();
            }
            else if (e.PropertyName == nameof(ViewModel.NewChatMessagesCountText))
            {
                UpdateChatBadge();
                // A changed unread-count text plays the chat sound only while the chat overlay is
                // closed.
                if (!ViewModel.IsChatOpen)
                {
                    _chatFragment.PlaySound();
                }
            }
            else if (e.PropertyName == nameof(ViewModel.CanAddThirdParty))
            {
                UpdateAddButtonUI();
            }
        }

        void OnChatClick(object sender, EventArgs e)
        {
            // IsChatOpen is kept in the model so OnCreateView can restore the overlay, and so the
            // new-message sound stays off while chatting.
            ShowOverlappedFragment(_chatFragment, ChatFragmentTag);
            ViewModel.IsChatOpen = true;
        }

        void OnChatCloseClick(object sender, EventArgs e)
        {
            // Closing pops the back stack entry that ShowOverlappedFragment pushed when chat was
            // opened.
            HideOverlappedFragment();
            ViewModel.IsChatOpen = false;
        }

        async void CallDialFragmentOnCall(string phone)
        {
            if (IsDeactivated) return;

            // Example: when Dial returns true, only "Calling." is shown before the dialog closes;
            // when it returns false, "Failed." follows and the dialog still closes.
            ShowNotification(new Notification("Calling."));

            var callResult = await ViewModel.ShareCallViewModel.Dial(phone);
            // The fragment may have gone away during the dial, so the Snackbar and dismissal are
            // skipped in that case.
            if (IsDeactivated) return;

            if (!callResult)
            {
                ShowNotification(new Notification("Failed."));
            }

            _callDialFragment?.Dismiss();
        }

    }

}
