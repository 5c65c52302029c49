/*
 * Shows a searchable, sortable, paged list of appointments with their notes, plus the caller's
 * online status. OnCreate binds the views and an adapter over ViewModel.AllNotes, restores the
 * view model from saved state or the launching intent, and starts the first load through
 * UpdateData, which the _dataUpdated flag limits to once per resume. Search, sorting, swipe,
 * snackbar and scroll handlers ask the view model to reload or fetch the next page, and
 * property-change notifications refresh the affected part of the screen. Taps on a row's reply
 * button or appointment id open other screens with that appointment id as an extra.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Dialogs;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Helpers.BundleExtensions;
using TORRINOR.Mobile.Android.Screens.Appointment;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.CallerApp.Appointment;
using TORRINOR.Mobile.UIController.Models.Note;
using static TORRINOR.Mobile.UIController.Models.Note.AllNotesViewModel;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace TORRINOR.Mobile.Android.Screens.Note
{
    /// <summary>
    /// SingleTask keeps a single instance of this activity, which is reused when it is launched
    /// again.
    /// </summary>
    [Activity(Theme = "@style/AppTheme.NorlaRo",
              ParentActivity = typeof(InterpreterHomeScreen),
              LaunchMode = LaunchMode.SingleTask,
              ConfigurationChanges = ConfigChanges.Orientation)]
    public class AllNotesScreen : CallStateScreenBase<AllNotesViewModel>, IMenuItemOnActionExpandListener
    {
        public override string Tag => "AllNotesScreen";

        private View _vRoot;
        private View _vCallerStatus;
        private AppCompatTextView _tvCallerStatus;
        private AppCompatButton _btnSorting;
        private SwipeRefreshLayout _swipeRefreshLayout;
        private ListView _lvNotes;
        private ProgressBar _pbLoading;
        /// <summary>
        /// Set by UpdateData and cleared in OnPause, so the load started in OnCreate is not
        /// repeated by the OnResume that follows, while every later resume loads again.
        /// </summary>
        private bool _dataUpdated;
        private AllNotesHeaderView _vAllNotesHeaderView;
        private SearchView _searchView;
        private TextView _actionBarTitle;

        /// <summary>
        /// Up navigation and the back button both close through CloseAnimated instead of the
        /// default behaviour.
        /// </summary>
        public override bool OnSupportNavigateUp()
        {
            CloseAnimated();
            return true;
        }

        public override void OnBackPressed()
        {
            CloseAnimated();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Branding.ApplySkin(this);
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.all_notes_screen);
            AddToolbar(Resource.Id.toolbar, 0, 0, 2131689525);
            _actionBarTitle = FindViewById<TextView>(Resource.Id.toolbar_title);

            _vRoot = FindViewById<View>(Resource.Id.vRoot);
            _vCallerStatus = FindViewById<View>(Resource.Id.vStatus);
            _tvCallerStatus = FindViewById<AppCompatTextView>(Resource.Id.tvStatus);
            _btnSorting = FindViewById<AppCompatButton>(Resource.Id.btnSorting);
            _btnSorting.Click += BtnSortingOnClick;
            _swipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            _swipeRefreshLayout.Refresh += SwipeRefreshLayoutOnRefresh;

            _lvNotes = FindViewById<ListView>(Resource.Id.lvNotes);
            _lvNotes.ItemClick += LvNotesOnItemClick;
            _lvNotes.Scroll += LvNotesOnScroll;
            _pbLoading = new ProgressBar(this);
            _pbLoading.SetBackgroundColor(Color.Transparent);
            Branding.TintProgressBar(_pbLoading);
            // The spinner footer and the header view are added as non-selectable rows, so list
            // positions run header at 0, notes from 1, and the footer after the last note.
            _lvNotes.AddFooterView(_pbLoading, null, false);
            _vAllNotesHeaderView = new AllNotesHeaderView(this);
            _lvNotes.AddHeaderView(_vAllNotesHeaderView, null, false);

            var toolbar = FindViewById(Resource.Id.toolbar);
            var color = ContextCompat.GetColor(this, Resource.Color.gray_background);

            toolbar?.SetBackgroundColor(new Color(color));

            // Recycled rows are rebound with SetData, and each handler is removed before being
            // added, so a view reused many times has it attached at most once.
            var adapter = new BaseListAdapter<AllNotesItemModel>((item, convertView, parent, position) =>
            {
                if (convertView == null)
                    convertView = new AllNotesItemView(this);

                ((AllNotesItemView)convertView).SetData(item);
                ((AllNotesItemView)convertView).ReplyButtonClicked -= BtnReplyOnClick;
                ((AllNotesItemView)convertView).ReplyButtonClicked += BtnReplyOnClick;

                ((AllNotesItemView)convertView).AppointmentIdClicked -= BtnAppointmentIdOnClick;
                ((AllNotesItemView)convertView).AppointmentIdClicked += BtnAppointmentIdOnClick;

                return convertView;
            });
            adapter.Items = ViewModel.AllNotes;
            _lvNotes.Adapter = adapter;

            // Saved state may hold the view model's data nested under dataBundle or directly at
            // the top level; whichever is found is passed to LoadState.
            if (savedInstanceState != null)
            {
                var viewModel = GetViewModel();
                var bundleData = savedInstanceState;
                if (savedInstanceState.ContainsKey("dataBundle"))
                {
                    bundleData = savedInstanceState.GetBundle("dataBundle");
                }

                viewModel?.LoadState(bundleData);

                // GetViewModel may return null, and ViewModel is replaced only by a non-null
                // result.
                if (viewModel != null)
                    ViewModel = viewModel;
            }
            else
            {
                // First launch: the view model state comes from the dataBundle extra of the
                // launching intent, when present.
                IntentInit();
            }

            _btnSorting.Text = ViewModel.SortedByButtonText;
            // The status text stays empty until a load completes and UpdateUI sets it.
            _tvCallerStatus.Text = null;

            UpdateData();
        }

        protected override void OnStart()
        {
            base.OnStart();
            ApplyStyles();
            // Subscribed only between OnStart and OnStop, so the new-note snackbar appears only
            // while the screen is visible.
            ViewModel.NewNoteAdded += ViewModelOnNewNoteAdded;
        }

        protected override void OnResume()
        {
            base.OnResume();
            UpdateData();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.all_notes_menu, menu);

            var searchItem = menu.FindItem(Resource.Id.action_search);
            // The search action's view is the SearchView whose text changes drive filtering below;
            // its expand and collapse call back into this activity.
            _searchView = (SearchView)searchItem.ActionView;

            _searchView.LayoutParameters = new ActionBar.LayoutParams(GravityFlags.Right);

            searchItem.SetOnActionExpandListener(this);

            _searchView.QueryTextChange += SearchViewOnQueryTextChange;
            _searchView.QueryTextSubmit += SearchViewOnQueryTextSubmit;

            return base.OnCreateOptionsMenu(menu);
        }

        protected override void OnPause()
        {
            // Clearing the flag lets the next OnResume start a fresh load.
            _dataUpdated = false;
            base.OnPause();
        }

        protected override void OnStop()
        {
            ViewModel.NewNoteAdded -= ViewModelOnNewNoteAdded;
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            // Detaches the handlers attached to views in OnCreate.
            _btnSorting.Click -= BtnSortingOnClick;
            _swipeRefreshLayout.Refresh -= SwipeRefreshLayoutOnRefresh;
            _lvNotes.ItemClick -= LvNotesOnItemClick;
            _lvNotes.Scroll -= LvNotesOnScroll;
            base.OnDestroy();
        }

        /// <summary>
        /// The flag is set before the IsDeactivated check, so a call made while deactivated still
        /// counts, and no load runs until OnPause clears the flag.
        /// </summary>
        private void UpdateData()
        {
            if (_dataUpdated)
                return;

            _dataUpdated = true;

            if (IsDeactivated)
                return;

            LoadData();
        }

        /// <summary>
        /// Being async void, it runs fire-and-forget from event handlers; after the await the
        /// screen may have been deactivated, so it stops there before touching views, and otherwise
        /// checks for errors and refreshes the status, sort button and header.
        /// </summary>
        private async void LoadData()
        {
            await ViewModel.Load();

            if (IsDeactivated)
                return;

            ValidationHelper.CheckOrShowError();
            UpdateUI();
        }

        /// <summary>
        /// Appends the next page; unlike LoadData it does not check IsDeactivated or call UpdateUI.
        /// </summary>
        private async Task LoadNextData()
        {
            await ViewModel.LoadNextItems();

            ValidationHelper.CheckOrShowError();
        }

        private void IntentInit()
        {
            var intent = Intent;

            if (intent != null && intent.HasExtra("dataBundle"))
            {
                var viewModel = GetViewModel();
                var screenData = intent.GetBundleExtra("dataBundle");
                viewModel?.LoadState(screenData);

                ViewModel = viewModel;
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // The view model writes into outState directly; OnCreate reads that same bundle back
            // when no dataBundle key is present.
            ViewModel?.SaveState(outState);
        }

        private void ShowOverlappedFragment(global::Android.Support.V4.App.Fragment fragment, string tag)
        {
            ShowFragment(Resource.Id.vFragmentContainer, fragment, tag, 2130771984, 2130771969, 2130771968, 2130771987);
        }

        /// <summary>
        /// Pops the top back-stack entry whatever fragment is passed, and does nothing when the
        /// stack is empty.
        /// </summary>
        private void HideOverlappedFragment(global::Android.Support.V4.App.Fragment fragment)
        {
            if (SupportFragmentManager.BackStackEntryCount > 0)
            {
                SupportFragmentManager.PopBackStack();
            }
        }

        private void ApplyStyles()
        {
        }

        private void UpdateUI()
        {
            if (ViewModel == null)
                return;

            UpdateCallerStatusUI();

            _btnSorting.Text = ViewModel.SortedByButtonText;

            UpdateNewNotesCountUI();
        }

        private void UpdateCallerStatusUI()
        {
            if (ViewModel == null)
                return;

            // Online shows the online title on a green circle; otherwise the no-calls title
            // appears on a yellow circle.
            _tvCallerStatus.Text = Resources.GetString(ViewModel.IsOnline ? Resource.String.online_dialog_title : Resource.String.no_calls_dialog_title);
            _vCallerStatus.SetBackgroundResource(ViewModel.IsOnline ? Resource.Drawable.circle_green : Resource.Drawable.circle_yellow);
        }

        private void UpdateRefreshControlUI()
        {
            if (IsDeactivated)
                return;

            if (ViewModel.HasMorePages)
            {
                // Refresh needed so that loader at the bottom of the listView is not stuck after item deletion
                _lvNotes.RemoveFooterView(_pbLoading);
                _lvNotes.AddFooterView(_pbLoading, null, false);
                return;
            }

            // No more pages: the spinner footer is removed so the list ends at the last note.
            _lvNotes.RemoveFooterView(_pbLoading);
        }

        private void UpdateNewNotesCountUI()
        {
            _vAllNotesHeaderView.SetData(ViewModel.SectionHeaderText);
        }

        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            base.OnModelPropertyChanged(sender, propertyChangedEventArgs);

            // Known properties update just their own part of the screen; any other name, including
            // a null or empty one, refreshes the whole UI.
            if (propertyChangedEventArgs.PropertyName == nameof(AllNotesViewModel.IsOnline))
            {
                UpdateCallerStatusUI();
            }
            else if (propertyChangedEventArgs.PropertyName == nameof(AllNotesViewModel.HasMorePages))
            {
                UpdateRefreshControlUI();
            }
            else if (propertyChangedEventArgs.PropertyName == nameof(AllNotesViewModel.NewNotesCount))
            {
                UpdateNewNotesCountUI();
            }
            else
            {
                UpdateUI();
            }
        }

        private void SearchViewOnQueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e)
        {
            // Submitting only drops focus; filtering already happened as the text changed.
            _searchView.ClearFocus();
        }

        private void SearchViewOnQueryTextChange(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            if (IsDeactivated)
                return;

            // Only a real change of text triggers a reload, so each edit loads once and repeated
            // identical events load nothing.
            if (ViewModel.SearchString != e.NewText)
            {
                ViewModel.SearchString = e.NewText;
                LoadData();
            }
        }

        public bool OnMenuItemActionCollapse(IMenuItem item)
        {
            if (IsDeactivated)
                return true;

            _actionBarTitle.Visibility = ViewStates.Visible;
            // Restores the title hidden on expand and reloads the list.
            LoadData();
            return true;
        }

        public bool OnMenuItemActionExpand(IMenuItem item)
        {
            if (IsDeactivated)
                return true;

            // The title is hidden while the search field is open and shown again on collapse.
            _actionBarTitle.Visibility = ViewStates.Gone;
            return true;
        }

        private void ViewModelOnNewNoteAdded(object sender, EventArgs e)
        {
            var view = FindViewById(global::Android.Resource.Id.Content);

            if (view != null)
            {
                // The snackbar stays until dismissed or until its Refresh action is tapped, which
                // calls LoadData.
                Snackbar.Make(view, "New note added.", Snackbar.LengthIndefinite)
                        .SetAction("Refresh", HandleSnackbarMessageActionHandler)
                        .Show();
            }
        }

        private void HandleSnackbarMessageActionHandler(View view)
        {
            LoadData();
        }

        private void BtnSortingOnClick(object sender, EventArgs e)
        {
            // Toggles between Date and DateCreated, and any other current value switches to Date;
            // the new sort takes effect through the reload.
            if (ViewModel.SortedByType == SortedByTypeEnum.Date)
            {
                ViewModel.SortedByType = SortedByTypeEnum.DateCreated;
            }
            else
            {
                ViewModel.SortedByType = SortedByTypeEnum.Date;
            }

            LoadData();
        }

        private async void SwipeRefreshLayoutOnRefresh(object sender, EventArgs e)
        {
            await ViewModel.Load();
            // The spinner stops only after Load finishes; this path does not call UpdateUI itself.
            _swipeRefreshLayout.Refreshing = false;
        }

        private void LvNotesOnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
        }

        private void BtnReplyOnClick(object sender, EventArgs e)
        {
            // The sender is the item view, since AllNotesItemView raises its events with itself as
            // sender, so its AppointmentId names the tapped appointment.
            if (sender is AllNotesItemView view)
            {
                OpenScreen<AppointmentNotesScreen>(intent => intent.PutExtra("appointment_id", view.AppointmentId),
                                                   2130771986, 2130771969);
            }
        }

        private void BtnAppointmentIdOnClick(object sender, EventArgs e)
        {
            if (sender is AllNotesItemView view)
            {
                OpenScreen<AppointmentInfoScreen>(intent => intent.PutExtra("appointment_id", view.AppointmentId),
                                                  2130771986, 2130771969);
            }
        }

        private async void LvNotesOnScroll(object sender, AbsListView.ScrollEventArgs e)
        {
            // With the header at position 0, notes at 1 to N and the footer at N+1, the sum equals
            // N+1 when the last visible row is the last note. Example: 20 notes, first visible 15
            // and 6 visible gives 21, so the next page loads; once the footer is also visible the
            // sum is 22 and no load starts.
            if (ViewModel.AllNotes.Count != 0 &&
                e.FirstVisibleItem + e.VisibleItemCount == ViewModel.AllNotes.Count + 1 &&
                ViewModel.HasMorePages)
            {
                await LoadNextData();
            }
        }
    }
}
