/*
 * Shows one appointment's details and lets the interpreter act on it. The screen reads the
 * appointment id from its intent and asks the view model to load. It redraws everything in
 * UpdateUI when the view model raises AppointmentLoaded. Each load rebuilds the header labels, the
 * privacy placeholders, the General/Details/Uploads tab pages and one button per available action.
 * A sliding bottom panel hosts the confirm-and-sign flow, whose time-confirmation fragment and
 * signature pad are added or removed to match the view model. Lifecycle methods share the
 * _dataUpdated flag so each resume cycle requests one load, and event subscriptions made in
 * OnStart are dropped in OnStop.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Screens.Appointment.Interfaces;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Android.Screens.Expenses;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Mobile.Android.Screens.Interpreter.Fragments;
using TORRINOR.Mobile.Android.Screens.Note;
using TORRINOR.Mobile.Android.Widgets;
using TORRINOR.Mobile.Android.Widgets.SlidingUpPanel;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Appointment;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using TORRINOR.Mobile.UIController.Theming;

namespace TORRINOR.Mobile.Android.Screens.Appointment
{
    /// <summary>
    /// SingleTask launch mode means a later launch of this screen reaches the existing instance
    /// through OnNewIntent instead of creating a second one. Orientation changes are declared as
    /// handled by the activity itself.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme.NorlaRo",
        ParentActivity = typeof(InterpreterHomeScreen),
        LaunchMode = LaunchMode.SingleTask,
        ConfigurationChanges = ConfigChanges.Orientation
    )]
    public class AppointmentInfoScreen : CallStateScreenBase<AppointmentInfoViewModel>,
        IRefreshable,
        IAppointmentInfoViewModelProvider
    {
        /// <summary>
        /// Intent extra key carrying the appointment id; the same key passes the id on to the notes
        /// and expenses screens. A missing extra reads as -1 everywhere it is read.
        /// </summary>
        public const string AppointmentIdParam = "appointment_id";

        private SwipeRefreshLayoutExtended _swipeRefreshLayout;
        private AppCompatTextView _tvNotesBadge;

        private LinearLayout _lytButtons;
        private TabLayout _tabs;
        private ViewPager _pager;

        private TextView _lblAppointmentStatus;
        private TextView _tvCompany;
        private AppCompatImageView _ivCompany;
        private TextView _tvAppointmentId;

        private LinearLayoutCompat _lytRequestorInfo;
        private TextView _lblRequestorCompanyName;
        private TextView _lblRequestorName;
        private LinearLayoutCompat _lblRequestorNamePrivacy;
        private LinearLayoutCompat _lblRequestorCompanyNamePrivacy;
        private TextView _lblDateAndDuration;

        private TextView _lblAppointmentInfo;

        private LinearLayoutCompat _lytConsumerTypeInfo;
        private TextView _lblConsumerType;
        private LinearLayoutCompat _lblConsumerTypePrivacy;
        private TextView _lblConsumerInfo;
        private ImageView _ivRequestorImage;
        private View _vAppointmentHeader;

        private SlidingUpPanelLayout _slidingLayout;
        private TextView _lblConfirmAndSign;
        private View _confirmAndSignTopBar;
        private AppCompatImageView _ivCSCompany;
        private TextView _tvCSCompany;
        private AppCompatButton _btnCSCollapse;

        private TitledStatePagerAdapter _pagerAdapter;
        private LinearLayout _tabsRoot;
        /// <summary>
        /// True once a load has been requested in the current resume cycle; OnPause clears it.
        /// Because OnCreate and OnRestart set it before OnResume runs, each of those pairs issues
        /// one load, not two.
        /// </summary>
        private bool _dataUpdated;

        /// <summary>
        /// Cancel dialog found among the view model's dialogs; held so its Confirmed handler can be
        /// removed again in OnStop.
        /// </summary>
        private AppointmentCancelDialogModel _cancelDialog;

        private AppointmentInfoDetailsFragment _appointmentInfoDetailsFragment;
        private AppointmentInfoGeneralFragment _appointmentInfoGeneralFragment;
        private AppointmentInfoUploadsFragment _appointmentInfoUploadsFragment;
        private ConfirmAppointmentFragment _confirmAppointmentFragment;
        private DigitalSignatureFragment _digitalSignatureFragment;
        /// <summary>
        /// Whether the signature pad is wanted and allowed. SetupSignaturePad sets it,
        /// OnSaveInstanceState saves it, and SetupConfirmAndSign feeds it back in, so a restored
        /// screen reopens the pad.
        /// </summary>
        private bool _signaturePadIsVisible;
        /// <summary>
        /// Expanded state restored from a saved bundle. RestoreConfirmationTimesUi consumes it once
        /// after the first load and then sets it back to null.
        /// </summary>
        private bool? _initExpandPanel;

        private const string ShowSignaturePadKey = "ShowSignaturePad";
        private const string ExpandPanelKey = "ExpandPanel";

        public override string Tag => "AppointmentInfoScreen";

        /// <summary>
        /// Tab indices depend on which pages exist. With the general page visible, General is 0,
        /// Details 1 and Uploads 2. With it hidden, Details is 0 and Uploads 1. With no view model,
        /// all three read 0.
        /// </summary>
        private int GeneralPage => 0;
        private int DetailsPage => ViewModel == null || !ViewModel.GeneralViewModel.IsVisible
            ? 0
            : 1;
        private int UploadsPage => ViewModel == null ? 0 : DetailsPage + 1;
        private bool ShowConfirmAndSign => ViewModel?.ShowConfirmation ?? false;
        /// <summary>
        /// Tab to reselect after a restore. UpdateUI applies it once, when the pages exist, and
        /// then clears it.
        /// </summary>
        private int? _selectedTabPosition;

        /// <summary>
        /// Lets child fragments reach this screen's view model through
        /// IAppointmentInfoViewModelProvider.
        /// </summary>
        public AppointmentInfoViewModel GetAppointmentInfoViewModel()
        {
            return ViewModel;
        }

        public override bool OnSupportNavigateUp()
        {
            CloseAnimated();
            return true;
        }

        /// <summary>
        /// Back handling goes innermost first. With the panel expanded, an open signature pad is
        /// closed. Otherwise the confirm fragment may consume the press, and only if it does not is
        /// the panel collapsed. With the panel collapsed, the screen closes.
        /// </summary>
        public override void OnBackPressed()
        {
            if (_slidingLayout.IsExpanded)
            {
                if (_signaturePadIsVisible)
                {
                    ShowSignaturePad(false);
                    return;
                }

                if (!(_confirmAppointmentFragment?.OnBackPressed() ?? false))
                    _slidingLayout.CollapsePane();
            }
            else
            {
                CloseAnimated();
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.appointment_info_screen);

            // The id must be set before any load; a missing extra yields -1.
            ViewModel.AppointmentId = Intent.GetIntExtra(AppointmentIdParam, -1);
            _swipeRefreshLayout = FindViewById<SwipeRefreshLayoutExtended>(Resource.Id.swipe_refresh);
            _swipeRefreshLayout.Refresh += SwipeRefreshLayoutOnRefresh;

            _ivRequestorImage = FindViewById<ImageView>(Resource.Id.user);
            _vAppointmentHeader = FindViewById<View>(Resource.Id.appointment_header);
            _tvCompany = FindViewById<TextView>(Resource.Id.company);
            _ivCompany = FindViewById<AppCompatImageView>(Resource.Id.company_logo);
            _lblAppointmentStatus = FindViewById<TextView>(Resource.Id.appointment_status);
            _tvAppointmentId = FindViewById<TextView>(Resource.Id.appointment_id);

            _lytRequestorInfo = FindViewById<LinearLayoutCompat>(Resource.Id.requestor_info);
            _lblRequestorCompanyName = FindViewById<TextView>(Resource.Id.requestor_company_name);
            _lblRequestorCompanyNamePrivacy = FindViewById<LinearLayoutCompat>(Resource.Id.requestor_company_name_privacy);
            // Both privacy rows reuse one layout with the same inner id. Each placeholder's text
            // is therefore looked up inside its own row and set to the matching privacy property's
            // description.
            AppCompatTextView lblPrivacyCompanyName = _lblRequestorCompanyNamePrivacy.FindViewById<AppCompatTextView>(Resource.Id.hidden_privacy_message);
            lblPrivacyCompanyName.Text = AppointmentPrivacyPropertyEnum.ClientCompanyName.Description();
            _lblRequestorName = FindViewById<TextView>(Resource.Id.requestor_name);
            _lblRequestorNamePrivacy = FindViewById<LinearLayoutCompat>(Resource.Id.requestor_name_privacy);
            AppCompatTextView lblPrivacyName = _lblRequestorNamePrivacy.FindViewById<AppCompatTextView>(Resource.Id.hidden_privacy_message);
            lblPrivacyName.Text = AppointmentPrivacyPropertyEnum.ClientName.Description();
            _lblDateAndDuration = FindViewById<TextView>(Resource.Id.date_and_duration);

            _lblAppointmentInfo = FindViewById<TextView>(Resource.Id.appointment_information);

            _lytConsumerTypeInfo = FindViewById<LinearLayoutCompat>(Resource.Id.consumer_type_information);
            _lblConsumerType = FindViewById<TextView>(Resource.Id.consumer_type);
            _lblConsumerTypePrivacy = FindViewById<LinearLayoutCompat>(Resource.Id.consumer_type_privacy);
            _lblConsumerInfo = FindViewById<TextView>(Resource.Id.consumer_information);
            AddToolbar(Resource.Id.main_toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetDisplayShowCustomEnabled(true);

            // The adapter starts empty. UpdateUI inserts pages later, once the view model says
            // which ones to show.
            _pagerAdapter = new TitledStatePagerAdapter(SupportFragmentManager);
            _pager = FindViewById<ManualViewPager>(Resource.Id.view_pager);

            _pager.Adapter = _pagerAdapter;
            _tabs = FindViewById<TabLayout>(Resource.Id.appoitnment_detail_tabs);
            _tabs.TabSelected += OnTabSelected;
            // The tab strip's first child is the layout holding the tab views. Its divider is set
            // here, then replaced by the branding color in ApplyStyles further down in OnCreate.
            _tabsRoot = _tabs.GetChildAt(0) as LinearLayout;
            _tabsRoot?.SetDividerDrawable(new ColorDrawable(new global::Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.toolbar_divider))));
            _tabs.SetupWithViewPager(_pager);
            _lytButtons = FindViewById<LinearLayout>(Resource.Id.buttons);

            _slidingLayout = FindViewById<SlidingUpPanelLayout>(Resource.Id.sliding_layout);
            _lblConfirmAndSign = FindViewById<TextView>(Resource.Id.confirm_and_sign_title);
            _confirmAndSignTopBar = FindViewById(Resource.Id.confirm_and_sign_top_bar);
            _btnCSCollapse = FindViewById<AppCompatButton>(Resource.Id.collapse_button);
            _ivCSCompany = FindViewById<AppCompatImageView>(Resource.Id.slider_company_logo);
            _tvCSCompany = FindViewById<TextView>(Resource.Id.slider_company_name);
            _tvCSCompany.Text = null;
            // Panel events keep the header in step. Expanded shows the top bar with the collapse
            // button, collapsed shows the title label, and during a slide the choice follows
            // IsExpanded.
            _btnCSCollapse.Click += (sender, e) => { _slidingLayout.CollapsePane(); };
            _slidingLayout.PanelCollapsed += (sender, e) => { ToggleSliderVisibility(false); };
            _slidingLayout.PanelExpanded += (sender, e) => { ToggleSliderVisibility(true); };
            _slidingLayout.PanelSlide += (sender, e) => { ToggleSliderVisibility(_slidingLayout.IsExpanded); };
            AddOverlayLoader(Resource.Id.padded_loader);
            AddOverlayLoader(Resource.Id.confirm_appointment_loader);

            // The cancel dialog handler is attached here and again in OnRestart, matching the
            // removal in OnStop.
            SubscribeCancellation();
            ApplyStyles();

            // Saved values are parked in fields and applied only after data arrives. The pages and
            // panel contents do not exist until UpdateUI builds them.
            if (savedInstanceState != null)
            {
                _signaturePadIsVisible = savedInstanceState.GetBoolean(ShowSignaturePadKey, false);
                _initExpandPanel = savedInstanceState.GetBoolean(ExpandPanelKey, false);
                _selectedTabPosition = savedInstanceState.GetInt("SelectedTabPosition", 0);
            }

            // Sets _dataUpdated, so the OnResume that follows does not issue a second load.
            UpdateData();
        }

        /// <summary>
        /// Opening goes through SetupSignaturePad, which still refuses when the view model says no
        /// signature is needed. Closing removes only the pad when the time-confirmation fragment
        /// exists to fall back to; otherwise the whole panel collapses. The return value is the
        /// pad's resulting visibility, so a caller asking to show it learns whether it appeared.
        /// </summary>
        public bool ShowSignaturePad(bool show = true)
        {
            if (show || _confirmAppointmentFragment != null)
            {
                SetupSignaturePad(show);
            }
            else
            {
                _slidingLayout.CollapsePane();
            }

            return _signaturePadIsVisible;
        }

        /// <summary>
        /// Collapses the panel and reloads, so the screen reflects whatever the panel changed.
        /// </summary>
        public void CollapsePanel()
        {
            _slidingLayout.CollapsePane();
            Refresh();
        }

        private void ToggleSliderVisibility(bool isVisible)
        {
            if (isVisible)
            {
                _lblConfirmAndSign.Visibility = ViewStates.Gone;
                _confirmAndSignTopBar.Visibility = ViewStates.Visible;
            }
            else
            {
                _confirmAndSignTopBar.Visibility = ViewStates.Gone;
                _lblConfirmAndSign.Visibility = ViewStates.Visible;
            }

            // Orientation is locked while the expanded panel shows the signature pad. In every
            // other case the user's orientation choice applies. Screens limited to portrait are
            // left alone.
            if (!IsPortraitOnly)
            {
                RequestedOrientation = isVisible && _signaturePadIsVisible
                    ? ScreenOrientation.Locked
                    : ScreenOrientation.FullUser;
            }
        }

        /// <summary>
        /// The strip divider takes the branding primary color. If the first child is not a
        /// LinearLayout, nothing is styled.
        /// </summary>
        private void ApplyStyles()
        {
            if (!(_tabs.GetChildAt(0) is LinearLayout linearLayout))
                return;

            linearLayout.SetDividerDrawable(new ColorDrawable(Branding.PrimaryColor));
        }

        /// <summary>
        /// A deactivated screen ignores the new intent entirely, keeping its current id.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            if (IsDeactivated)
                return;

            // The new intent becomes the activity's own, so OnRestart later re-reads the same id.
            Intent = intent;
            ViewModel.AppointmentId = Intent.GetIntExtra(AppointmentIdParam, -1);
            Refresh();
        }

        /// <summary>
        /// Load and decline events are handled only while the screen is started; OnStop removes
        /// them.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            ViewModel.AppointmentLoaded += ViewModelOnAppointmentLoaded;
            ViewModel.AppointmentDeclined += ViewModelOnAppointmentDeclined;
        }

        /// <summary>
        /// Coming back from a stopped state re-reads the id, re-attaches the cancel dialog handler
        /// dropped in OnStop, and reloads. OnPause already cleared _dataUpdated, so this call loads
        /// and the following OnResume does not.
        /// </summary>
        protected override void OnRestart()
        {
            base.OnRestart();

            ViewModel.AppointmentId = Intent.GetIntExtra(AppointmentIdParam, -1);
            SubscribeCancellation();

            UpdateData();
        }

        /// <summary>
        /// Loads only if no load was requested since the last pause. The first resume after
        /// OnCreate or OnRestart is skipped this way.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            UpdateData();
        }

        protected override void OnPause()
        {
            _dataUpdated = false;
            base.OnPause();
        }


        /// <summary>
        /// Mirrors OnStart and releases the cancel dialog handler that SubscribeCancellation
        /// attached.
        /// </summary>
        protected override void OnStop()
        {
            if (ViewModel != null)
            {
                ViewModel.AppointmentLoaded -= ViewModelOnAppointmentLoaded;
                ViewModel.AppointmentDeclined -= ViewModelOnAppointmentDeclined;
            }

            UnsubscribeCancellation();
            base.OnStop();
        }

        /// <summary>
        /// Removing a handler that is not attached has no effect in C#, so repeating the OnStop
        /// removals here is harmless. The swipe handler hooked in OnCreate is detached only here.
        /// </summary>
        protected override void OnDestroy()
        {
            if (ViewModel != null)
            {
                ViewModel.AppointmentLoaded -= ViewModelOnAppointmentLoaded;
                ViewModel.AppointmentDeclined -= ViewModelOnAppointmentDeclined;
            }

            _swipeRefreshLayout.Refresh -= SwipeRefreshLayoutOnRefresh;
            base.OnDestroy();
        }

        /// <summary>
        /// Runs again after each InvalidateOptionsMenu in UpdateUI, so item visibility follows the
        /// freshly loaded flags. Notes and expenses appear only in the interpreter app and only
        /// when the view model allows them.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.appointment_info_menu, menu);
            IMenuItem notes = menu?.FindItem(Resource.Id.action_notes);
            if (notes != null)
            {
                notes.SetVisible(ViewModel != null && ViewModel.IsNoteActionAllowed
                    && ApplicationSettings.ApplicationType == ApplicationType.Interpreter);
                // The notes item uses a custom action view, which does not route taps to
                // OnOptionsItemSelected on its own, so the click is forwarded by hand. The badge
                // reference is renewed each time the menu is rebuilt.
                _tvNotesBadge = notes.ActionView.FindViewById<AppCompatTextView>(Resource.Id.badge);
                notes.ActionView.Click += (sender, e) => OnOptionsItemSelected(notes);
                UpdateNewNotesUI();
            }

            IMenuItem expenses = menu?.FindItem(Resource.Id.action_expenses);
            if (expenses != null)
            {
                expenses.SetVisible(ViewModel != null && ViewModel.IsExpenseActionAllowed
                    && ApplicationSettings.ApplicationType == ApplicationType.Interpreter);
            }

            return true;
        }

        /// <summary>
        /// Both actions open a child screen for the same appointment id, sliding in from the right.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_notes)
            {
                this.OpenScreen<AppointmentNotesScreen>(intent =>
                {
                    intent.PutExtra(AppointmentIdParam, ViewModel.AppointmentId);
                }, Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);

                return true;
            }

            if (item.ItemId == Resource.Id.action_expenses)
            {
                this.OpenScreen<AppointmentExpensesScreen>(intent =>
                {
                    intent.PutExtra(AppointmentIdParam, ViewModel.AppointmentId);
                }, Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Saves the pad flag, whether the panel is open and the selected tab. A missing tab layout
        /// saves tab 0.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            if (outState != null) outState.PutBoolean(ShowSignaturePadKey, _signaturePadIsVisible);
            if (outState != null) outState.PutBoolean(ExpandPanelKey, _slidingLayout.IsExpanded);
            if (outState != null) outState.PutInt("SelectedTabPosition", _tabs?.SelectedTabPosition ?? 0);
        }

        /// <summary>
        /// async void entry point for IRefreshable. Screen content changes only when the view model
        /// raises AppointmentLoaded, not here.
        /// </summary>
        public async void Refresh()
        {
            await RefreshAsync();
        }

        /// <summary>
        /// Without a view model there is nothing to load.
        /// </summary>
        private async Task RefreshAsync()
        {
            if (ViewModel == null)
                return;

            await ViewModel.Load();
        }

        /// <summary>
        /// Time picker results are forwarded to the confirmation fragment. When that fragment is
        /// not attached, they are dropped.
        /// </summary>
        public void OnStartTimeConfirmed(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            _confirmAppointmentFragment?.OnStartTimeSet(sender, e);
        }

        public void OnEndTimeConfirmed(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            _confirmAppointmentFragment?.OnEndTimeSet(sender, e);
        }

        /// <summary>
        /// Reloads the whole appointment, not only the uploads list.
        /// </summary>
        public async Task RefreshUploadsListAsync()
        {
            await RefreshAsync();
        }

        /// <summary>
        /// The flag is set before the deactivation check. A deactivated screen therefore does not
        /// try again until the next OnPause clears it.
        /// </summary>
        private void UpdateData()
        {
            if (_dataUpdated) return;
            _dataUpdated = true;
            if (IsDeactivated)
                return;

            Refresh();
        }

        /// <summary>
        /// Fetches the fragment once and caches it. The adapter index check keeps the same page
        /// from being inserted twice. The page always goes to index 0.
        /// </summary>
        private void AddAppointmentInfoGeneralFragmentIfNeeded()
        {
            if (_appointmentInfoGeneralFragment != null)
                return;

            _appointmentInfoGeneralFragment = this.GetChildOrCreateFragment<AppointmentInfoGeneralFragment>();

            if (_pagerAdapter.IndexOf(_appointmentInfoGeneralFragment) != -1)
                return;

            _pagerAdapter.InsertPage(GetString(Resource.String.appointment_details_general), _appointmentInfoGeneralFragment, GeneralPage);
        }

        /// <summary>
        /// Inserted at DetailsPage, which is 1 after a general page and 0 without one.
        /// </summary>
        private void AddAppointmentInfoDetailsFragmentIfNeeded()
        {
            if (_appointmentInfoDetailsFragment != null)
                return;

            _appointmentInfoDetailsFragment = this.GetChildOrCreateFragment<AppointmentInfoDetailsFragment>();

            if (_pagerAdapter.IndexOf(_appointmentInfoDetailsFragment) != -1)
                return;

            _pagerAdapter.InsertPage(GetString(Resource.String.appointment_details_details), _appointmentInfoDetailsFragment, DetailsPage);
        }

        /// <summary>
        /// Skipped when uploads are not shown. The item click handler is hooked only when the page
        /// is actually inserted, so a fragment already in the adapter is not subscribed again.
        /// </summary>
        private void AddAppointmentInfoUploadsFragmentIfNeeded()
        {
            if (ViewModel.ShowUploads == false || _appointmentInfoUploadsFragment != null)
                return;

            _appointmentInfoUploadsFragment = this.GetChildOrCreateFragment<AppointmentInfoUploadsFragment>();

            if (_pagerAdapter.IndexOf(_appointmentInfoUploadsFragment) != -1)
                return;

            _appointmentInfoUploadsFragment.ItemClick += OnUploadItemClick;

            _pagerAdapter.InsertPage(GetString(Resource.String.appointment_details_uploads), _appointmentInfoUploadsFragment, UploadsPage);
        }

        /// <summary>
        /// The cached field is cleared before the index check. A later Add call then fetches the
        /// fragment again, even when it was never in the adapter.
        /// </summary>
        private void RemoveAppointmentInfoGeneralFragmentIfNeeded()
        {
            if (_appointmentInfoGeneralFragment == null)
                return;

            var generalFragmentIndex = _pagerAdapter.IndexOf(_appointmentInfoGeneralFragment);
            _appointmentInfoGeneralFragment = null;

            if (generalFragmentIndex == -1)
                return;

            _pagerAdapter.RemovePage(generalFragmentIndex);
        }

        /// <summary>
        /// The pad is wanted only if it is requested and the confirm model says a signature is
        /// needed; a false ShouldSign or a missing model hides it. The fragment is added or removed
        /// only when its presence differs from that wish, so repeat calls do nothing. Without the
        /// container or a fragment manager, the method returns after setting the flag.
        /// </summary>
        private void SetupSignaturePad(bool isVisible)
        {
            _signaturePadIsVisible = isVisible && (ViewModel?.ConfirmAppointmentViewModel?.ShouldSign ?? false);

            if ((_digitalSignatureFragment != null) != _signaturePadIsVisible)
            {
                var container = FindViewById(Resource.Id.signature_pad_container);

                if (container == null)
                    return;

                // The container is hidden together with the pad, so it takes no space when there
                // is nothing to sign.
                container.Visibility = _signaturePadIsVisible ? ViewStates.Visible : ViewStates.Gone;

                var transaction = this.SupportFragmentManager?.BeginTransaction();

                if (transaction == null)
                    return;

                if (_digitalSignatureFragment == null)
                {
                    _digitalSignatureFragment = new DigitalSignatureFragment();
                    transaction.Add(Resource.Id.signature_pad_container, _digitalSignatureFragment);
                }
                else
                {
                    transaction.Remove(_digitalSignatureFragment);
                    _digitalSignatureFragment = null;
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Styles the panel from the confirm flag. When the flag is set, a black outer background
        /// sits behind a rounded core with a bottom margin of panel_margin_top. When it is not, the
        /// core is plain white, has no margin and sliding is disabled. The method then matches the
        /// time-confirmation fragment to ShouldConfirmTime and finally decides on the signature
        /// pad.
        /// </summary>
        private void SetupConfirmAndSign()
        {
            var state = ShowConfirmAndSign;

            if (state)
            {
                var container = FindViewById(Resource.Id.confirm_and_sign_container);
                if (container != null)
                {
                    container.Background = null;
                    container.SetBackgroundColor(Color.Black);
                }
            }

            var coreSlider = FindViewById<RelativeLayout>(Resource.Id.confirm_and_sign_core);

            if (coreSlider != null)
            {
                if (state)
                {
                    coreSlider.SetBackgroundResource(global::TORRINOR.Mobile.Android.Resource.Drawable.rounded_bacground);
                }
                else
                {
                    coreSlider.Background = null;
                    coreSlider.SetBackgroundColor(Color.White);
                }

                var margin = Resources.GetDimensionPixelSize(Resource.Dimension.panel_margin_top);

                // -1 is MATCH_PARENT for both width and height.
                FrameLayout.LayoutParams lp = new FrameLayout.LayoutParams(-1, -1)
                {
                    BottomMargin = state ? margin : 0
                };

                coreSlider.LayoutParameters = lp;
            }

            _slidingLayout.SlidingEnabled = state;

            var content = FindViewById(Resource.Id.confirm_and_sign_content);

            if (content != null)
            {
                // An empty formatted title leaves the previous title in place.
                if (!string.IsNullOrEmpty(ViewModel?.ConfirmAppointmentViewModel?.ConfirmationTitleFormated))
                {
                    _lblConfirmAndSign.Text = ViewModel.ConfirmAppointmentViewModel.ConfirmationTitleFormated;
                }
                content.Visibility = state ? ViewStates.Visible : ViewStates.Gone;

                var confirmationInfo = FindViewById(Resource.Id.confirmation_info_container);

                // Without the info container, neither the confirm fragment nor the signature pad
                // is touched.
                if (confirmationInfo == null)
                    return;

                var shouldConfirmTime = ViewModel?.ConfirmAppointmentViewModel?.ShouldConfirmTime ?? false;

                if ((_confirmAppointmentFragment != null) != shouldConfirmTime)
                {
                    var transaction = this.SupportFragmentManager?.BeginTransaction();

                    if (transaction == null)
                        return;

                    if (_confirmAppointmentFragment == null)
                    {
                        _confirmAppointmentFragment = new ConfirmAppointmentFragment();
                        transaction.Add(Resource.Id.confirmation_info_container, _confirmAppointmentFragment);
                    }
                    else
                    {
                        transaction.Remove(_confirmAppointmentFragment);
                        _confirmAppointmentFragment = null;
                    }

                    transaction.Commit();
                }

                // The pad is requested when it is already open or when there is no time to
                // confirm, so signing comes first whenever time confirmation is not needed.
                // Example: ShouldConfirmTime false with ShouldSign true opens the pad;
                // ShouldConfirmTime true with the pad closed keeps it closed until
                // ShowSignaturePad is called.
                SetupSignaturePad(_signaturePadIsVisible || !shouldConfirmTime);
                confirmationInfo.Visibility = state ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        /// <summary>
        /// Called for each AppointmentLoaded event. The order matters. The menu is invalidated and
        /// pages are built before content is filled, RefreshChildrenFragments runs after the pages
        /// exist, and the saved tab is selected only once pages are in the adapter.
        /// </summary>
        private void UpdateUI()
        {
            if (IsDeactivated)
                return;

            // When ValidationHelper.CheckOrShowError with showModal false returns false, nothing
            // is redrawn.
            if (!ValidationHelper.CheckOrShowError(showModal: false))
                return;

            InvalidateOptionsMenu();

            if (ViewModel.GeneralViewModel.IsVisible)
                AddAppointmentInfoGeneralFragmentIfNeeded();
            else
                RemoveAppointmentInfoGeneralFragmentIfNeeded();

            AddAppointmentInfoDetailsFragmentIfNeeded();
            AddAppointmentInfoUploadsFragmentIfNeeded();
            
            SetupConfirmAndSign();

            _tvCompany.Text = ViewModel.Company;
            _lblAppointmentStatus.Text = ViewModel.AppointmentStateFormated;
            
            // The theme may have no color for a state; the branding primary color is used then.
            var appointmentStateColor = ThemeHelper.Theme.GetAppointmentStateColor(ViewModel.AppointmentState);

            if (appointmentStateColor != null)
            {
                _lblAppointmentStatus.SetBackgroundColor(appointmentStateColor.Value.ToAndroidColor());
            }
            else
            {
                _lblAppointmentStatus.SetBackgroundColor(Branding.PrimaryColor);
            }

            _tvAppointmentId.Text = ViewModel.AppointmentIdFormated;
            _lytRequestorInfo.Visibility = ViewStates.Visible;
            // For each privacy-hidden property, the value label is emptied and hidden, and its
            // placeholder row is shown instead.
            if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ClientCompanyName))
            {
                _lblRequestorCompanyName.Text = null;
                _lblRequestorCompanyName.Visibility = ViewStates.Gone;
                _lblRequestorCompanyNamePrivacy.Visibility = ViewStates.Visible;
            }
            else
            {
                _lblRequestorCompanyName.Text = ViewModel.RequestorCompanyName;
                _lblRequestorCompanyName.Visibility = ViewStates.Visible;
                _lblRequestorCompanyNamePrivacy.Visibility = ViewStates.Gone;
            }

            if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ClientName))
            {
                _lblRequestorName.Text = null;
                _lblRequestorName.Visibility = ViewStates.Gone;
                _lblRequestorNamePrivacy.Visibility = ViewStates.Visible;
            }
            else
            {
                _lblRequestorName.Text = ViewModel.RequestorName;
                _lblRequestorName.Visibility = ViewStates.Visible;
                _lblRequestorNamePrivacy.Visibility = ViewStates.Gone;
            }

            _lblDateAndDuration.Text = ViewModel.DateAndDuration.ToString();
            _lblAppointmentInfo.Text = ViewModel.Information;
            _tvCSCompany.Text = ViewModel.Company;

            // The visibility set here is overridden below, where the whole consumer block is
            // hidden when both type and information are empty.
            _lytConsumerTypeInfo.Visibility = ViewStates.Visible;
            if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.ConsumerType))
            {
                _lblConsumerType.Text = null;
                _lblConsumerType.Visibility = ViewStates.Gone;
                _lblConsumerTypePrivacy.Visibility = ViewStates.Visible;
            }
            else
            {
                _lblConsumerType.Text = ViewModel.ConsumerType;
                _lblConsumerType.Visibility = ViewStates.Visible;
                _lblConsumerTypePrivacy.Visibility = ViewStates.Gone;
            }
            
            _lblConsumerInfo.Text = ViewModel.ConsumerInformation;
            
            // This test uses the raw view model values. A privacy-hidden but non-empty consumer
            // type therefore keeps the block visible, showing its placeholder.
            if (string.IsNullOrEmpty(ViewModel.ConsumerType) && string.IsNullOrEmpty(ViewModel.ConsumerInformation))
            {
                _lytConsumerTypeInfo.Visibility = ViewStates.Gone;
                _lblConsumerInfo.Visibility = ViewStates.Gone;
            }
            else
            {
                _lytConsumerTypeInfo.Visibility = ViewStates.Visible;
                _lblConsumerInfo.Visibility = ViewStates.Visible;
            }

            // Both image loads are async void and not awaited, so the rest of the update runs
            // while the images load.
            LoadCompanyImage();

            LoadUserImage();

            RefreshChildrenFragments();

            UpdateActionButtons();

            // Selects the restored tab once, then clears it so later loads keep the user's current
            // tab.
            if (_tabs != null && _selectedTabPosition is int position)
            {
                _selectedTabPosition = null;
                _tabs.GetTabAt(position)?.Select();
            }

            UpdateNewNotesUI();

            RestoreConfirmationTimesUi();
        }

        /// <summary>
        /// Reopens the panel once after a restore, if it was open when saved and the confirm flow
        /// still applies.
        /// </summary>
        private void RestoreConfirmationTimesUi()
        { 
            if (_initExpandPanel.HasValue && _initExpandPanel.Value)
            {
                _initExpandPanel = null;
                if (ShowConfirmAndSign)
                {
                    // A continuation after Task.Delay may run off the UI thread, so the expand and
                    // the fragment refresh are posted back with RunOnUiThread.
                    Task.Delay(400).ContinueWith((_) =>
                    {
                        RunOnUiThread(() =>
                        {
                            _slidingLayout?.ExpandPane();
                            _confirmAppointmentFragment?.Refresh();
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Looks the cancel dialog up by its id among the view model's dialogs and, if found,
        /// handles its confirmation. The cancel buttons call this again after showing a new dialog,
        /// so the newly created one is found.
        /// </summary>
        private void SubscribeCancellation()
        {
            _cancelDialog = ViewModel.Dialogs.Find("AppointmentCancelDialogId") as AppointmentCancelDialogModel;
            if (_cancelDialog != null)
                _cancelDialog.Confirmed += OnCancelAppointmentConfirmed;
        }

        private void UnsubscribeCancellation()
        {
            if (_cancelDialog != null)
                _cancelDialog.Confirmed -= OnCancelAppointmentConfirmed;
        }

        /// <summary>
        /// The panel's logo is loaded only while the confirm flow is shown.
        /// </summary>
        private async void LoadCompanyImage()
        {
            await ImageHelper.ApplyCircularBitmap(_ivCompany, ViewModel.CompanyImageUrl);

            if (ShowConfirmAndSign)
            {
                await ImageHelper.ApplyCircularBitmap(_ivCSCompany, ViewModel.CompanyImageUrl);
            }
        }

        private async void LoadUserImage()
        {
            await ImageHelper.ApplyCircularBitmap(_ivRequestorImage, ViewModel.RequestorImageUrl);
        }

        /// <summary>
        /// Clears the old buttons and their handlers, then adds one equal-weight button per action,
        /// so the buttons share the row's width. With no actions, the row is hidden.
        /// </summary>
        private void UpdateActionButtons()
        {
            for (int i = 0; i < _lytButtons.ChildCount; i++)
            {
                if (_lytButtons.GetChildAt(i) is AppCompatButton button)
                {
                    button.Click -= BtnAcceptOnClick;
                    button.Click -= BtnDeclineOnClick;
                    button.Click -= BtnCancelOnClick;
                    button.Click -= BtnScheduledInterpreterCanceledOnClick;
                    button.Click -= BtnCancelInProgressOnClick;
                    button.Click -= BtnCompleteOnClick;
                }
                _lytButtons.RemoveAllViews();
            }

            if (ViewModel.Actions != null && ViewModel.Actions.Count > 0)
            {
                _lytButtons.Visibility = ViewStates.Visible;

                foreach (var item in ViewModel.Actions)
                {
                    AppCompatButton button = new AppCompatButton(this);
                    button.LayoutParameters = new LinearLayout.LayoutParams(-1, -1, 1.0f);
                    button.Gravity = GravityFlags.Center;
                    button.SetTextColor(global::Android.Graphics.Color.White);
                    button.SetTextSize(global::Android.Util.ComplexUnitType.Dip, 18);
                    button.SetAllCaps(false);
                    button.BackgroundTintMode = PorterDuff.Mode.Multiply;
                    button.Elevation = 8.0f;
                    button.Text = item.Name;
                    // The first state color is the action color; the three others use its
                    // WithCoef(0.75f) variant.
                    button.BackgroundTintList = StyleHelper.CreateColorStateList(
                                                    item.Color.ToAndroidColor(),
                                                    item.Color.WithCoef(0.75f).ToAndroidColor(),
                                                    item.Color.WithCoef(0.75f).ToAndroidColor(),
                                                    item.Color.WithCoef(0.75f).ToAndroidColor());
                    // Triggers without a case here still get a button, but one with no click
                    // handler.
                    switch (item.ActionTrigger)
                    {
                        case AppointmentTriggerEnum.InterpreterAgreed:
                            button.Click += BtnAcceptOnClick;
                            break;
                        case AppointmentTriggerEnum.InterpreterDeclined:
                            button.Click += BtnDeclineOnClick;
                            break;
                        case AppointmentTriggerEnum.InterpreterCanceled:
                            button.Click += BtnCancelOnClick;
                            break;
                        case AppointmentTriggerEnum.ScheduledInterpreterCanceled:
                            button.Click += BtnScheduledInterpreterCanceledOnClick;
                            break;
                        case AppointmentTriggerEnum.Cancel:
                            button.Click += BtnCancelInProgressOnClick;
                            break;
                        case AppointmentTriggerEnum.Complete:
                            button.Click += BtnCompleteOnClick;
                            break;
                    }

                    _lytButtons.AddView(button);
                }
            }
            else
            {
                _lytButtons.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The badge shows only in the interpreter app with at least one new note. Before the menu
        /// exists there is no badge to update.
        /// </summary>
        private void UpdateNewNotesUI()
        {
            if (_tvNotesBadge != null)
            {
                if (ViewModel != null && ViewModel.NewNotes > 0
                    && ApplicationSettings.ApplicationType == ApplicationType.Interpreter)
                {
                    _tvNotesBadge.Visibility = ViewStates.Visible;
                }
                else
                {
                    _tvNotesBadge.Visibility = ViewStates.Gone;
                }
            }
        }

        /// <summary>
        /// Only NewNotes is handled here, so the badge can change between full loads.
        /// </summary>
        protected override void OnModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            base.OnModelPropertyChanged(sender, propertyChangedEventArgs);
            if (propertyChangedEventArgs.PropertyName == nameof(ViewModel.NewNotes))
            {
                UpdateNewNotesUI();
            }
        }

        private void ViewModelOnAppointmentLoaded(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// A declined appointment closes the screen.
        /// </summary>
        private void ViewModelOnAppointmentDeclined(object sender, EventArgs e)
        {
            CloseAnimated();
        }

        /// <summary>
        /// The spinner is stopped after the reload, unless the screen was deactivated in the
        /// meantime.
        /// </summary>
        private async void SwipeRefreshLayoutOnRefresh(object sender, EventArgs e)
        {
            await RefreshAsync();

            if (IsDeactivated)
                return;

            _swipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// Builds the cancel model from the current id and phase, which requires a non-null
        /// AppointmentPhase. SubscribeCancellation runs after Show so that the dialog created here
        /// is found.
        /// </summary>
        private void BtnCancelInProgressOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated)
                return;

            var appointmentCancelModel = ModelFactory.Create<AppointmentCancelViewModel>();
            appointmentCancelModel.AppointmentId = ViewModel.AppointmentId;
            appointmentCancelModel.AppointmentPhase = ViewModel.AppointmentPhase.Value;
            AppointmentCancelDialogModel.Create().Show(appointmentCancelModel);
            SubscribeCancellation();
        }
        /// <summary>
        /// Same flow as BtnCancelInProgressOnClick, bound to a different trigger.
        /// </summary>
        private void BtnScheduledInterpreterCanceledOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated)
                return;

            var appointmentCancelModel = ModelFactory.Create<AppointmentCancelViewModel>();
            appointmentCancelModel.AppointmentId = ViewModel.AppointmentId;
            appointmentCancelModel.AppointmentPhase = ViewModel.AppointmentPhase.Value;
            AppointmentCancelDialogModel.Create().Show(appointmentCancelModel);
            SubscribeCancellation();
        }
        private void BtnCompleteOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated)
                return;

            ViewModel.EndWithConfirmation();
        }
        private void BtnCancelOnClick(object sender, EventArgs eventArgs)
        {
            if (IsDeactivated)
                return;

            ViewModel.CancelParticipationWithConfirmation();
        }

        private void BtnDeclineOnClick(object sender, EventArgs eventArgs)
        {
            if (IsDeactivated)
                return;

            ViewModel.DeclineByInterpreterWithConfirmation();
        }

        /// <summary>
        /// async void so the button handler can await the view model's accept flow.
        /// </summary>
        private async void BtnAcceptOnClick(object sender, EventArgs eventArgs)
        {
            if (IsDeactivated)
                return;

            await ViewModel.AcceptByInterpreterWithConfirmationIfNeeded();
        }

        /// <summary>
        /// Unsubscribes first, so one confirmation acts only once, then reuses the back handling.
        /// With the panel open it closes the pad or the panel; otherwise it closes the screen.
        /// </summary>
        private void OnCancelAppointmentConfirmed(AppointmentCancelDialogModel dialog)
        {
            dialog.Confirmed -= OnCancelAppointmentConfirmed;
            OnBackPressed();
        }

        /// <summary>
        /// Moves the pager to the tapped tab and refreshes the uploads page each time it is chosen.
        /// Example: with the general page hidden, tab 1 is UploadsPage.
        /// </summary>
        private void OnTabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            _pager.CurrentItem = e.Tab.Position;
            
            if (_pager.CurrentItem == UploadsPage)
                _appointmentInfoUploadsFragment?.Refresh();
        }
        
        /// <summary>
        /// The selection is cleared even for a null item. A null item or an unresolved view model
        /// opens nothing; otherwise the upload screen receives the signature id and the company
        /// details.
        /// </summary>
        private void OnUploadItemClick(AppointmentSignatureItemModel item)
        {
            _appointmentInfoUploadsFragment.SetSelection(-1);

            if (item != null)
            {
                var itemVm = AppointmentUploadsViewModel.GetAppointmentSignatureUploadViewModel(item.Id, ViewModel?.Company, ViewModel?.CompanyImageUrl);

                if (itemVm == null)
                    return;

                this.OpenScreen<AppointmentSignatureUploadScreen>(intent =>
                {
                    intent.PutExtra("appointment_signature_id", itemVm.AppointmentSignatureId)
                          .PutExtra("company", itemVm.Company)
                          .PutExtra("company_image_url", itemVm.CompanyImageUrl);
                }, Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
            }
        }
    }
}
