/*
 * Shows the user's scheduled appointments in a pull-to-refresh list, above a panel for the next
 * scheduled call. The view model comes from the host context or activity through a provider
 * interface. OnViewCreated finds the views and wires the handlers. OnStart builds the list adapter
 * over ViewModel.Appointments and draws the panel through UpdateUI. While the fragment is started,
 * UpdateUI runs again on every view model property change, and also through Refresh. The panel
 * buttons hand joining, leaving and starting the call to the view model. Starting a call first
 * passes Play Services and permission checks, and can finish later in OnRequestPermissionsResult.
 * A short sound plays when the other party's joined state changes.
 */
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using FFImageLoading.Transformations;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Platform;
using TORRINOR.Mobile.Android.Screens.Appointment.Interfaces;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Appointment;
using TORRINOR.Mobile.UIController.Theming;
using Xamarin.Essentials;
using ThemeHelper = TORRINOR.Mobile.UIController.Theming.ThemeHelper;

namespace TORRINOR.Mobile.Android.Screens.Appointment
{
    /// <summary>
    /// Implements IRefreshable so a host can ask for a redraw of the next-call panel through
    /// Refresh.
    /// </summary>
    public class ScheduledAppointmentsFragment : FragmentBase, IRefreshable
    {
        #region Private fields

        /// <summary>
        /// One player per sound, kept in a field so that the next play of the same sound can stop
        /// and release the previous player first; both are created only in PlaySound.
        /// </summary>
        private MediaPlayer _mediaJoinRoom;
        private MediaPlayer _mediaLeaveRoom;

        #region Scheduled appointments

        /// <summary>
        /// List of all scheduled appointments, whose adapter is rebuilt in OnStart, and the
        /// pull-to-refresh wrapper that reloads them from the server.
        /// </summary>
        ListView _listView;
        SwipeRefreshLayout _swipeRefreshLayout;

        #region Next scheduled call
        /// <summary>
        /// Views of the next-call panel, looked up in OnViewCreated and filled by UpdateUI, so
        /// OnViewCreated must run before UpdateUI can use them.
        /// </summary>
        View _lytNextScheduledCallHeader;
        ImageView _ivNextScheduledCallType;
        TextView _tvNextScheduledCallType;
        TextView _tvNextScheduledCallInterlocutorInfo;
        TextView _tvNextScheduledCallDate;
        TextView _tvNextScheduledCallAppintmentInfo;
        View _lytNextScheduledCallInterlocutor;
        AppCompatImageView _ivNextScheduledCallInterlocutor;
        AppCompatImageView _ivNextScheduledCallInterlocutorStatus;
        View _lytNextScheduledCallButtons;
        AppCompatButton _btnNextScheduledCallLeft;
        AppCompatButton _btnNextScheduledCallRight;

        /// <summary>
        /// Container that UpdateUI hides or shows as a whole, and the hint text that is visible
        /// only when the call is neither joined nor joinable.
        /// </summary>
        View _lytNextScheduledCall;
        TextView _tvNextScheduledCallActionInfo;

        #endregion

        #endregion

        #endregion

        #region Public properties

        /// <summary>
        /// Set only from an IScheduledAppointmentsViewModelProvider. The adapter, the click
        /// handlers and the swipe handler dereference it without a null check, while UpdateUI,
        /// OnStart, OnStop and OnRequestPermissionsResult do check it.
        /// </summary>
        public ScheduledAppointmentsViewModel ViewModel { get; private set; }
        /// <summary>
        /// Resolved from the IoC container on every access rather than cached.
        /// </summary>
        ScreenManager ScreenManager => IoCHelper.Resolve<ScreenManager>();

        #endregion

        #region Lifecycle

        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            // The view model is looked up both on attach and once the activity is created, and a
            // null result never replaces one already set.
            if (context is IScheduledAppointmentsViewModelProvider provider)
            {
                // The provider may return null, for example if its model is not ready yet, so the
                // later lookup in OnActivityCreated gets a second chance to set it.
                var viewModel = provider.GetScheduledAppointmentsViewModel();
                if (viewModel != null)
                    ViewModel = viewModel;
            }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            if (Activity is IScheduledAppointmentsViewModelProvider provider)
            {
                // Asks the host activity here, which may differ from the attach context, and keeps
                // any view model already set if this one is null.
                var viewModel = provider.GetScheduledAppointmentsViewModel();
                if (viewModel != null)
                    ViewModel = viewModel;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Passing false for attachToRoot leaves adding the view to the container to the
            // fragment manager, which expects an unattached view.
            return inflater.Inflate(Resource.Layout.scheduled_appointments_fragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The fields are reassigned each time a view is created, and OnDestroyView detaches
            // the handlers from the previous view's widgets.
            _swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            _listView = view.FindViewById<ListView>(Resource.Id.listview);

            _lytNextScheduledCallHeader = view.FindViewById<View>(Resource.Id.lyt_request_header);
            _ivNextScheduledCallType = view.FindViewById<ImageView>(Resource.Id.iv_next_scheduled_call_type);
            _tvNextScheduledCallType = view.FindViewById<TextView>(Resource.Id.tv_next_scheduled_call_type);
            _tvNextScheduledCallInterlocutorInfo = view.FindViewById<TextView>(Resource.Id.tv_next_scheduled_call_interlocutor_info);
            _tvNextScheduledCallDate = view.FindViewById<TextView>(Resource.Id.tv_next_scheduled_call_date);
            _tvNextScheduledCallAppintmentInfo = view.FindViewById<TextView>(Resource.Id.tv_next_scheduled_call_appointment_info);
            _lytNextScheduledCallInterlocutor = view.FindViewById<View>(Resource.Id.lyt_next_scheduled_call_interlocutor);
            _ivNextScheduledCallInterlocutor = view.FindViewById<AppCompatImageView>(Resource.Id.iv_next_scheduled_call_interlocutor);
            _ivNextScheduledCallInterlocutorStatus = view.FindViewById<AppCompatImageView>(Resource.Id.iv_next_scheduled_call_interlocutor_status);
            _lytNextScheduledCallButtons = view.FindViewById<View>(Resource.Id.lyt_next_scheduled_call_buttons);
            _btnNextScheduledCallLeft = view.FindViewById<AppCompatButton>(Resource.Id.btn_next_scheduled_call_left);
            _btnNextScheduledCallRight = view.FindViewById<AppCompatButton>(Resource.Id.btn_next_scheduled_call_right);

            _lytNextScheduledCall = view.FindViewById<View>(Resource.Id.lyt_next_scheduled_call_content);
            _tvNextScheduledCallActionInfo = view.FindViewById<TextView>(Resource.Id.tv_next_scheduled_call_action_info);

            // Each += here is matched by a -= in OnDestroyView, so a recreated view does not leave
            // the old widgets calling into this fragment.
            _listView.ItemClick += ListViewOnItemClick;
            _swipeRefreshLayout.Refresh += OnSwipeRefresh;

            // Freelancers never see the Begin Call button; its click handler is still wired.
            if (ApplicationSettings.ApplicationType == ApplicationType.Interpreter)
                _btnNextScheduledCallLeft.Visibility = ViewStates.Gone;
            _btnNextScheduledCallLeft.Click += BtnNextScheduledCallLeftOnClick;
            _btnNextScheduledCallRight.Click += BtnNextScheduledCallRightOnClick;

            // Forces a white background regardless of the theme.
            view.SetBackgroundColor(Color.White);
        }

        public override void OnViewStateRestored(Bundle savedInstanceState)
        {
            // Only defers to the base class; no state is restored here.
            base.OnViewStateRestored(savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();

            // Subscribes in OnStart and unsubscribes in OnStop, so property changes only redraw
            // while the fragment is visible.
            if (ViewModel != null)
                ViewModel.PropertyChanged += OnModelPropertyChanged;

            // The adapter is rebuilt on every start; it reads ViewModel.Appointments directly, so
            // a null view model at this point throws.
            var listAdapter = new BaseListAdapter<ScheduledAppointmentItemModel>((item, convertView, parent, position) => {
                
                // A recycled row is reused as is; a new row is inflated only when the list has no
                // view to recycle, with a null parent so that it is not attached here.
                if (convertView == null) {
                    var inflater = (LayoutInflater)Context.GetSystemService (global::Android.Content.Context.LayoutInflaterService);
                    convertView = inflater.Inflate (Resource.Layout.scheduled_appointment_list_item, null);

                }

                // The row's child views are looked up on every bind, with no view holder cached on
                // the row.
                var tvSubject = convertView.FindViewById<TextView> (Resource.Id.tv_subject);
                var tvDate = convertView.FindViewById<TextView> (Resource.Id.tv_date);
                var tvState = convertView.FindViewById<TextView> (Resource.Id.tv_state);
                var vState = convertView.FindViewById<View> (Resource.Id.v_state);

                tvSubject.Text = item.Subject;
                tvDate.Text = item.Date;
                tvState.Text = item.AppointmentStateDescription;

                // Rows whose state has no theme colour fall back to the brand primary colour; the
                // state view's background must be a GradientDrawable or the cast fails.
                var color = ThemeHelper.Theme.GetAppointmentStateColor(item.AppointmentState);
                if (color.HasValue)
                    ((GradientDrawable)vState.Background).SetColor(color.Value.ToAndroidColor());
                else    
                    ((GradientDrawable)vState.Background).SetColor(Branding.PrimaryColor);
                    
                return convertView;

            }){Items = ViewModel.Appointments};

            // Assigning a new adapter replaces the one built on the previous start, so the list
            // shows the current Appointments collection each time the fragment becomes visible.
            _listView.Adapter = listAdapter;

            ApplyStyles();
            UpdateUI();
        }

        #endregion

        #region Private methods

        void ApplyStyles()
        {
            
        }

        void UpdateUI()
        {
            // Can run before any view model is found, for example if the provider returned null
            // both times; nothing is drawn then.
            if (ViewModel == null)
                return;

            // With no next call the whole next-call panel is hidden and the buttons keep their
            // previous state.
            if (ViewModel.NextScheduledCallModel == null)
            {
                _lytNextScheduledCall.Visibility = ViewStates.Gone;
                return;
            }

            _lytNextScheduledCall.Visibility = ViewStates.Visible;

            // The type label actually shows the formatted appointment id; the call type is shown
            // by the icon set below.
            _tvNextScheduledCallType.Text = ViewModel.NextScheduledCallModel.AppointmentIdFormated;
            _tvNextScheduledCallInterlocutorInfo.Text = ViewModel.NextScheduledCallModel.InterlocutorName;
            // Plain ToString, so the date format follows the device's current culture.
            _tvNextScheduledCallDate.Text = ViewModel.NextScheduledCallModel.Date.ToString();
            _tvNextScheduledCallAppintmentInfo.Text = ViewModel.NextScheduledCallModel.AppointmentInfo;

            // Asks for a 128-pixel avatar. A null or empty URL shows the default picture, and a
            // load error also falls back to it. The error callback is marshalled to the main
            // thread because Android views must be changed on the UI thread.
            var imageUrl = ViewModel.NextScheduledCallModel.InterlocutorImageUrl(128)?.ToString();
            if (!string.IsNullOrEmpty(imageUrl))
                _ivNextScheduledCallInterlocutor.LoadFromUrl(imageUrl,
                    ex => MainThread.BeginInvokeOnMainThread(() => _ivNextScheduledCallInterlocutor.SetImageResource(Resource.Drawable.user_default)), 
                    new CircleTransformation());
            else
                _ivNextScheduledCallInterlocutor.SetImageResource(Resource.Drawable.user_default);

            // OPI calls get the phone icon; every other call gets the video chat icon.
            if (ViewModel.NextScheduledCallModel.IsOPI)
                _ivNextScheduledCallType.SetImageResource(Branding.IconPhoneActive);
            else
                _ivNextScheduledCallType.SetImageResource(Branding.IconVideoChatActive);

            // Button states: joined shows Leave and enables Begin Call only once the other party
            // is in; joinable but not joined shows Join; otherwise both are disabled and the
            // action hint is shown.
            if (ViewModel.NextScheduledCallModel.IsJoined)
            {
                _tvNextScheduledCallActionInfo.Visibility = ViewStates.Gone;

                // Example: joined and the other party not yet in gives an enabled red-tinted Leave
                // on the right and a disabled Begin Call on the left; once the other party joins,
                // the next redraw enables Begin Call.
                _btnNextScheduledCallRight.Enabled = true;
                _btnNextScheduledCallRight.Text = "Leave";
                _btnNextScheduledCallRight.SupportBackgroundTintList = ContextCompat.GetColorStateList(Context, Resource.Color.LeaveCall);

                if (ViewModel.NextScheduledCallModel.IsInterlocutorJoined)
                {
                    _btnNextScheduledCallLeft.Enabled = true;
                    _btnNextScheduledCallLeft.Text = "Begin Call";
                    _btnNextScheduledCallLeft.SupportBackgroundTintList =
                        ContextCompat.GetColorStateList(Context, Resource.Color.StartCallState);
                }
                else
                {
                    _btnNextScheduledCallLeft.Enabled = false;
                    _btnNextScheduledCallLeft.Text = "Begin Call";
                    _btnNextScheduledCallLeft.SupportBackgroundTintList =
                        ContextCompat.GetColorStateList(Context, Resource.Color.StartCallDisabled);
                }
            }
            else if(ViewModel.NextScheduledCallModel.CanJoin)
            {
                _tvNextScheduledCallActionInfo.Visibility = ViewStates.Gone;

                // Joinable but not joined: only Join is enabled, and the right button's Click
                // handler lets the view model decide between join and leave.
                _btnNextScheduledCallRight.Enabled = true;
                _btnNextScheduledCallRight.Text = "Join";
                _btnNextScheduledCallRight.SupportBackgroundTintList = ContextCompat.GetColorStateList(Context, Resource.Color.StartCallState);

                _btnNextScheduledCallLeft.Enabled = false;
                _btnNextScheduledCallLeft.Text = "Begin Call";
                _btnNextScheduledCallLeft.SupportBackgroundTintList = ContextCompat.GetColorStateList(Context, Resource.Color.StartCallDisabled);
            }
            else
            {
                _tvNextScheduledCallActionInfo.Visibility = ViewStates.Visible;

                // Neither joined nor joinable: both buttons are disabled with the disabled tint,
                // and only the action hint explains the state.
                _btnNextScheduledCallRight.Enabled = false;
                _btnNextScheduledCallRight.Text = "Join";
                _btnNextScheduledCallRight.SupportBackgroundTintList = ContextCompat.GetColorStateList(Context, Resource.Color.StartCallDisabled);

                _btnNextScheduledCallLeft.Enabled = false;
                _btnNextScheduledCallLeft.Text = "Begin Call";
                _btnNextScheduledCallLeft.SupportBackgroundTintList =
                    ContextCompat.GetColorStateList(Context, Resource.Color.StartCallDisabled);
            }

            // The sound plays only when the status icon's visibility actually changes, so repeated
            // redraws with the same joined state stay silent. The first redraw after view creation
            // may also play a sound if the layout's initial visibility differs.
            var joined = ViewModel.NextScheduledCallModel.IsInterlocutorJoined;
            // Example: the other party joins while the icon is Gone, so it becomes Visible and the
            // bling plays. Further redraws with joined still true do nothing. When joined turns
            // false, the icon goes back to Gone and the bloop plays.
            var joinedState = joined ? ViewStates.Visible : ViewStates.Gone;
            if (_ivNextScheduledCallInterlocutorStatus.Visibility != joinedState)
            {
                _ivNextScheduledCallInterlocutorStatus.Visibility = joinedState;
                PlaySound(joined);
            }
        }

        /// <summary>
        /// Marked async void because Android calls it as a plain callback. If there is no view
        /// model it also returns before calling the base class for other request codes.
        /// </summary>
        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (ViewModel == null)
                return;

            // Request code 1 is the call permission request; the call is attempted only if the
            // permissions were granted.
            if (requestCode == 1)
            {
                // The manager returns true only when the request's permissions were granted, which
                // completes the path started by the Begin Call button.
                if (PermissionCheckManager.OnRequestPermissionsResult(requestCode, permissions, grantResults))
                    await ViewModel.TryMakeScheduledCall();
            }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Redraws only the next-call panel; the list keeps its current adapter until the next
        /// OnStart.
        /// </summary>
        public void Refresh() => UpdateUI();

        public override void OnStop()
        {
            // Unsubscribes before the base call so that no property change redraws a stopped
            // fragment.
            if (ViewModel != null)
                ViewModel.PropertyChanged -= OnModelPropertyChanged;

            base.OnStop();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // Saves nothing of its own; the view model lives in the host, not in the bundle.
            base.OnSaveInstanceState(outState);

        }

        public override void OnDestroyView()
        {
            // Each check covers a view that was never created, in which case the field is still
            // null.
            if (_listView != null)
                _listView.ItemClick -= ListViewOnItemClick;

            if (_swipeRefreshLayout != null)
                _swipeRefreshLayout.Refresh -= OnSwipeRefresh;

            if (_btnNextScheduledCallLeft != null)
                _btnNextScheduledCallLeft.Click -= BtnNextScheduledCallLeftOnClick;
            if (_btnNextScheduledCallRight != null)
                _btnNextScheduledCallRight.Click -= BtnNextScheduledCallRightOnClick;

            base.OnDestroyView();
        }

        /// <summary>
        /// Any property change, whatever its name, triggers a full redraw of the panel; the event
        /// arguments are not read.
        /// </summary>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateUI();
        }

        private async void BtnNextScheduledCallRightOnClick(object sender, System.EventArgs e)
        {
            // Whether this joins or leaves is decided by the view model from the call's current
            // state, matching the Join or Leave label UpdateUI gave this button.
            await ViewModel.JoinOrLeaveScheduledCall();
            // Redraws only when validation shows no error after the join or leave.
            if (ValidationHelper.CheckOrShowError())
                UpdateUI();
        }

        /// <summary>
        /// Called only from UpdateUI when the status icon's visibility flips: bling for a join,
        /// bloop for a leave.
        /// </summary>
        private void PlaySound(bool interlocutorJoined)
        {
            if (interlocutorJoined)
            {
                // A previous player of the same sound is stopped and released before being
                // replaced.
                _mediaJoinRoom?.Stop();
                _mediaJoinRoom?.Release();
                // Uses the application context, so the player does not hold on to the activity;
                // Create returns a player that is already prepared and can be started at once.
                _mediaJoinRoom = MediaPlayer.Create(Application.Context, Resource.Raw.bling);
                _mediaJoinRoom.Start();
            }
            else
            {
                _mediaLeaveRoom?.Stop();
                _mediaLeaveRoom?.Release();
                _mediaLeaveRoom = MediaPlayer.Create(Application.Context, Resource.Raw.bloop);
                _mediaLeaveRoom.Start();
            }
        }

        /// <summary>
        /// Handles Begin Call. UpdateUI enables this button only when both sides have joined.
        /// </summary>
        private async void BtnNextScheduledCallLeftOnClick(object sender, System.EventArgs e)
        {
            // The Play Services check runs only while the fragment has a view.
            if (View != null)
                if (!PermissionCheckManager.CheckPlayServices(Activity))
                    return;

            // If permissions still need requesting, the call is made later from
            // OnRequestPermissionsResult.
            if (PermissionCheckManager.RequestCallPermissionsIfNeeded(Context, this))
                await ViewModel.TryMakeScheduledCall();
        }

        void ListViewOnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Takes a snapshot of the appointments so that the click position indexes one fixed
            // list.
            var scheduledAppointments = ViewModel.Appointments.ToList();
            
            // Guards against a click position past the end of the list, which can happen if the
            // list changed after the click.
            if (scheduledAppointments.Count > e.Position)
            {
                var old = scheduledAppointments[e.Position];
                
                // A null entry at that position ignores the click.
                if (old != null)
                {
                    var id = old.AppointmentId;
                    
                    // Opens the details screen and passes the appointment id as the
                    // "appointment_id" intent extra.
                    ScreenManager.OpenScreen<AppointmentInfoScreen>(Activity, intent => intent.PutExtra("appointment_id", id));                    
                    // Set right after the screen starts so that the new activity slides in with
                    // this animation pair instead of the default one.
                    Activity.OverridePendingTransition(Resource.Animation.slide_wait, Resource.Animation.slide_to_left);
                    
                }                
            }
        }
        
        /// <summary>
        /// Async void because it is an event handler; the list and panel update through the view
        /// model and its property change events, not here.
        /// </summary>
        private async void OnSwipeRefresh(object sender, System.EventArgs e)
        {
            await ViewModel.LoadFromServer();
            // The spinner is cleared after loading, whether or not the load returned data.
            _swipeRefreshLayout.Refreshing = false;
        }

        #endregion
    }
}
