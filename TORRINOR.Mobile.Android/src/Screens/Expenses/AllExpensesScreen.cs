/*
 * Shows a pageable, searchable list of appointments with their expenses, filtered by two chips,
 * and opens the expenses screen for a tapped card. Lifecycle callbacks and the chip, search,
 * swipe-refresh and scroll events change view model settings, then call LoadData or LoadNextData.
 * LoadData refreshes the UI itself, and view model property changes reach the UI through
 * OnModelPropertyChanged. The adapter list mirrors AppointmentsWithExpenses, with a trailing null
 * row added while more pages exist. Most handlers return early when IsDeactivated is set, and the
 * async paths check it again after awaiting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Chip;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Widget;
using TORRINOR.Mobile.Android.Adapters;
using Android.Runtime;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Helpers.BundleExtensions;
using TORRINOR.Mobile.Android.Listeners;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Domain.Models.Expenses;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Expenses;
using Android.Views;
using FFImageLoading.Views;
using Object = Java.Lang.Object;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace TORRINOR.Mobile.Android.Screens.Expenses
{
    [Activity(
        LaunchMode = LaunchMode.SingleTop,
        ConfigurationChanges = ConfigChanges.Orientation,
        Theme = "@style/AppTheme.NorlaRo"
        )]
    public class AllExpensesScreen : CallStateScreenBase<AllExpensesViewModel>, IMenuItemOnActionExpandListener
    {
        /// <summary>
        /// Guards UpdateData so that only one load runs per resumed period. OnPause clears it, so
        /// each return to the foreground loads again.
        /// </summary>
        private bool _dataUpdated;

        private TextView _actionBarTitle;
        private View _vRoot;
        private View _vCallerStatus;
        private AppCompatTextView _tvCallerStatus;
        private Chip _cvWithExpenses;
        private Chip _cvWithoutExpenses;
        private SwipeRefreshLayout _swipeRefreshLayout;
        private RecyclerView _rvAppointments;
        private LinearLayoutManager _recyclerViewLayoutManager;
        /// <summary>
        /// Holds AppointmentsWithExpenses directly. When HasMorePages is true it holds a copy with
        /// an extra null item at the end instead.
        /// </summary>
        private RecyclerViewAdapterBase<AppointmentWithExpensesModel> _recyclerViewAdapter;
        private SearchView _searchView;

        public override string Tag => nameof(AllExpensesScreen);

        /// <summary>
        /// The toolbar up button and the back key both close through CloseAnimated. Returning true
        /// reports the up navigation as handled.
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

        protected override AllExpensesViewModel GetViewModel()
        {
            // Keeps the existing view model and asks the factory for a new one only when none is
            // set.
            return ViewModel ?? ModelFactory.Create<AllExpensesViewModel>();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Helpers.Branding.ApplySkin(this);

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.all_expenses_screen);

            AddToolbar(Resource.Id.toolbar);

            // Sets the toolbar background to the white color resource after AddToolbar has run.
            var toolbar = FindViewById(Resource.Id.toolbar);
            var backgroundColor = ContextCompat.GetColor(this, Resource.Color.white);
            toolbar?.SetBackgroundColor(new global::Android.Graphics.Color(backgroundColor));

            _actionBarTitle = FindViewById<TextView>(Resource.Id.actionbar_title);
            _vRoot = FindViewById<View>(Resource.Id.v_root);
            _vCallerStatus = FindViewById<View>(Resource.Id.v_caller_status);
            _tvCallerStatus = FindViewById<AppCompatTextView>(Resource.Id.tv_caller_status);
            _cvWithExpenses = FindViewById<Chip>(Resource.Id.cv_with_expenses);
            _cvWithExpenses.CheckedChange += CvWithExpensesOnCheckedChange;
            _cvWithoutExpenses = FindViewById<Chip>(Resource.Id.cv_without_expenses);
            _cvWithoutExpenses.CheckedChange += CvWithoutExpensesOnCheckedChange;
            _swipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.sr_layout);
            _swipeRefreshLayout.Refresh += SwipeRefreshLayoutOnRefresh;
            _rvAppointments = FindViewById<RecyclerView>(Resource.Id.rv_appointments);
            _recyclerViewLayoutManager = new LinearLayoutManager(this);
            _rvAppointments.SetLayoutManager(_recyclerViewLayoutManager);
            _rvAppointments.AddOnScrollListener(new RecyclerViewOnScrollListener(RvAppointmentsOnScrolled));
            // The first callback binds a model to a holder, and the second creates a holder for a
            // view type.
            _recyclerViewAdapter = new RecyclerViewAdapterBase<AppointmentWithExpensesModel>(
                (holder, item) =>
                {
                    // A null item is the trailing row added while more pages exist, so binding
                    // skips it.
                    if (item != null)
                    {
                        var itemViewHolder = (AllExpensesItemViewHolder)holder;
                        itemViewHolder.TvAppointmentId.Text = item.AppointmentIdFormatted;
                        itemViewHolder.TvTotalAmount.Text = item.TotalAmountFormatted;
                        itemViewHolder.TvDateTime.Text = item.DateAndDuration.ToString();
                        itemViewHolder.TvCompanyName.Text = item.CompanyName;
                        itemViewHolder.TvExpensesCount.Text = item.ExpensesCountFormatted;

                        // The image is requested at size 64. A null or empty URL falls back to the
                        // default avatar, so a recycled row does not keep the previous company's
                        // image.
                        var companyImageUrl = item.CompanyImageUrl(64)?.ToString();
                        if (!string.IsNullOrEmpty(companyImageUrl))
                        {
                            itemViewHolder.IvCompany.LoadFromUrl(companyImageUrl, true);
                        }
                        else
                        {
                            itemViewHolder.IvCompany.SetImageResource(Resource.Drawable.default_avatar);
                        }

                        // Holders are rebound as rows scroll. Removing the handler before adding
                        // it keeps exactly one click subscription per card.
                        itemViewHolder.CardView.Click -= RecyclerItemViewOnClick;
                        itemViewHolder.CardView.Click += RecyclerItemViewOnClick;
                    }
                },
                (parent, viewType) =>
                {
                    // View type 1 builds an expense row and view type 0 builds a progress row.
                    // attachToRoot must be false because the RecyclerView attaches the row itself;
                    // passing parent only supplies the layout parameters.
                    if (viewType == 1)
                    {
                        return new AllExpensesItemViewHolder(
                            LayoutInflater.From(this)
                                .Inflate(
                                    Resource.Layout.all_expenses_item,
                                    parent,
                                    attachToRoot: false //Important part
                                )
                        );
                    }

                    if (viewType == 0)
                    {
                        return new ProgressViewHolder(
                            LayoutInflater.From(this)
                                .Inflate(
                                    Resource.Layout.progress,
                                    parent,
                                    attachToRoot: false //Important part
                                )
                        );
                    }
                    // Any other view type produces no holder.
                    return null;
                }
            );
            _rvAppointments.SetAdapter(_recyclerViewAdapter);
            // The status text starts empty until UpdateCallerStatusUI runs after a load or an
            // IsOnline change.
            _tvCallerStatus.Text = null;

            // Restores the view model state written by OnSaveInstanceState.
            if (savedInstanceState != null)
            {
                ViewModel?.LoadState(savedInstanceState);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Shows whatever the view model already holds before OnResume starts a fresh load.
            UpdateRecyclerViewAdapterItems();
        }

        protected override void OnResume()
        {
            base.OnResume();
            UpdateData();
        }

        protected override void OnPause()
        {
            // Cleared so that the next OnResume triggers a new load.
            _dataUpdated = false;
            base.OnPause();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            ViewModel?.SaveState(outState);
        }

        protected override void OnDestroy()
        {
            // Unsubscribes the handlers attached in OnCreate. The null checks cover the case where
            // these views were never found.
            if (_cvWithExpenses != null)
            {
                _cvWithExpenses.CheckedChange -= CvWithExpensesOnCheckedChange;
            }
            if (_cvWithoutExpenses != null)
            {
                _cvWithoutExpenses.CheckedChange -= CvWithoutExpensesOnCheckedChange;
            }
            if (_swipeRefreshLayout != null)
            {
                _swipeRefreshLayout.Refresh -= SwipeRefreshLayoutOnRefresh;
            }
            if (_rvAppointments != null)
            {
                _rvAppointments.ClearOnScrollListeners();
            }
            
            base.OnDestroy();
        }

        /// <summary>
        /// Each time the menu is inflated, QueryTextSubmit is subscribed on the new search view.
        /// Expand and collapse events come back through this activity's listener methods below.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.search_menu, menu);

            var searchItem = menu.FindItem(Resource.Id.action_search);
            _searchView = (SearchView)searchItem.ActionView;
            _searchView.LayoutParameters = new ActionBar.LayoutParams(GravityFlags.Right);
            searchItem.SetOnActionExpandListener(this);
            _searchView.QueryTextSubmit += SearchViewOnQueryTextSubmit;

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Closing search shows the title again, clears the query and reloads the unfiltered list.
        /// </summary>
        public bool OnMenuItemActionCollapse(IMenuItem item)
        {
            if (IsDeactivated)
            {
                return true;
            }

            _actionBarTitle.Visibility = ViewStates.Visible;
            ViewModel.SearchString = string.Empty;
            LoadData();
            return true;
        }

        /// <summary>
        /// Opening search hides the title and clears the query but does not reload. A load happens
        /// only on submit or collapse.
        /// </summary>
        public bool OnMenuItemActionExpand(IMenuItem item)
        {
            if (IsDeactivated)
            {
                return true;
            }

            _actionBarTitle.Visibility = ViewStates.Gone;
            ViewModel.SearchString = string.Empty;
            return true;
        }

        private void UpdateData()
        {
            if (_dataUpdated)
            {
                return;
            }

            // The flag is set before the IsDeactivated check. A resume while deactivated therefore
            // does not retry until after the next pause.
            _dataUpdated = true;

            if (IsDeactivated)
            {
                return;
            }

            LoadData();
        }

        /// <summary>
        /// Loads the first page with the current filters and search string, then refreshes filters,
        /// list and status. IsDeactivated is checked again after the await, since the load can
        /// finish after the screen's state has changed.
        /// </summary>
        private async Task LoadData()
        {
            await ViewModel.Load();

            if (IsDeactivated)
            {
                return;
            }

            ValidationHelper.CheckOrShowError(null, null);

            UpdateUI();
        }

        /// <summary>
        /// Appends the next page. It does not touch the adapter directly; the list changes only
        /// through model property notifications or a later UpdateUI.
        /// </summary>
        private async Task LoadNextData()
        {
            await ViewModel.LoadNextItems();

            ValidationHelper.CheckOrShowError(null, null);
        }

        private void UpdateUI()
        {
            if (IsDeactivated)
            {
                return;
            }

            UpdateExpenseFilterButtonsUI();

            UpdateRecyclerViewAdapterItems();
            UpdateCallerStatusUI();
        }

        private void UpdateCallerStatusUI()
        {
            if (IsDeactivated)
            {
                return;
            }

            // Online selects the status_online text and the button_initials_bg background. Offline
            // selects status_offline with the red background.
            _tvCallerStatus.Text = Resources.GetString(
                ViewModel.IsOnline ? Resource.String.status_online : Resource.String.status_offline
            );
            _vCallerStatus.SetBackgroundResource(
                ViewModel.IsOnline ? Resource.Drawable.button_initials_bg : Resource.Drawable.button_red_initials_bg
            );
        }

        private void UpdateExpenseFilterButtonsUI()
        {
            if (IsDeactivated)
            {
                return;
            }

            // Setting Checked raises CheckedChange. The handlers return when the value already
            // matches the model, so this sync does not start a reload.
            _cvWithExpenses.Checked = ViewModel.WithExpenses;
            _cvWithoutExpenses.Checked = ViewModel.WithoutExpenses;
        }

        private void UpdateRecyclerViewAdapterItems()
        {
            if (IsDeactivated)
            {
                return;
            }

            // A copy is made so the null placeholder is never added to the model's own list. For
            // example, 20 loaded appointments with more pages give 21 adapter items, and the last
            // one is null.
            if (ViewModel.HasMorePages)
            {
                var items = new List<AppointmentWithExpensesModel>(ViewModel.AppointmentsWithExpenses);
                items.Add(null);
                _recyclerViewAdapter.Items = items;
            }
            else
            {
                _recyclerViewAdapter.Items = ViewModel.AppointmentsWithExpenses;
            }
        }

        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            base.OnModelPropertyChanged(sender, propertyChangedEventArgs);

            // IsOnline and HasMorePages each refresh only their own part of the UI. Any other
            // property refreshes filters, list and status together.
            if (propertyChangedEventArgs.PropertyName == nameof(ViewModel.IsOnline))
            {
                UpdateCallerStatusUI();
            }
            else if (propertyChangedEventArgs.PropertyName == nameof(ViewModel.HasMorePages))
            {
                UpdateRecyclerViewAdapterItems();
            }
            else
            {
                UpdateUI();
            }
        }

        private void CvWithoutExpensesOnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (IsDeactivated)
            {
                return;
            }

            // While a load is running, the tap is undone by syncing the chip back to the model, so
            // filters cannot change mid-load.
            if (ViewModel?.Loading == true)
            {
                UpdateExpenseFilterButtonsUI();
                return;
            }

            // An equal value means the event came from UpdateExpenseFilterButtonsUI and not from a
            // user change, so nothing reloads.
            if (ViewModel.WithoutExpenses == e.IsChecked)
            {
                return;
            }

            ViewModel.WithoutExpenses = e.IsChecked;
            LoadData();
        }

        /// <summary>
        /// Follows the same rules as CvWithoutExpensesOnCheckedChange, applied to the WithExpenses
        /// filter.
        /// </summary>
        private void CvWithExpensesOnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (IsDeactivated)
            {
                return;
            }

            if (ViewModel?.Loading == true)
            {
                UpdateExpenseFilterButtonsUI();
                return;
            }

            if (ViewModel.WithExpenses == e.IsChecked)
            {
                return;
            }

            ViewModel.WithExpenses = e.IsChecked;
            LoadData();
        }

        /// <summary>
        /// The spinner is stopped only after the load finishes, and only if the screen is still
        /// active.
        /// </summary>
        private async void SwipeRefreshLayoutOnRefresh(object sender, EventArgs e)
        {
            if (IsDeactivated)
            {
                return;
            }

            await LoadData();

            if (IsDeactivated)
            {
                return;
            }

            _swipeRefreshLayout.Refreshing = false;
        }

        private async void RvAppointmentsOnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            if (IsDeactivated)
            {
                return;
            }

            // Callbacks without movement are ignored, so only actual scrolling can request another
            // page.
            if (dx == 0 && dy == 0)
            {
                return;
            }

            var visibleItemsCount = recyclerView.ChildCount;
            var totalItemsCount = recyclerView.GetAdapter().ItemCount;
            var pastVisibleItems = _recyclerViewLayoutManager.FindFirstVisibleItemPosition();
            // Paging triggers when the end of the adapter list is in view. For example, with 21
            // adapter items, first visible position 16 and 5 children on screen, 16 + 5 >= 21
            // loads more if HasMorePages is true. The Count check stops an empty list from
            // requesting more.
            if (ViewModel.AppointmentsWithExpenses.Count > 0 && visibleItemsCount + pastVisibleItems >= totalItemsCount)
            {
                if (ViewModel.HasMorePages)
                {
                    await LoadNextData();
                }
            }
        }

        private void SearchViewOnQueryTextSubmit(object sender, SearchView.QueryTextSubmitEventArgs e)
        {
            if (IsDeactivated)
            {
                return;
            }

            _searchView.ClearFocus();
            ViewModel.SearchString = e.Query;
            LoadData();
        }

        private void RecyclerItemViewOnClick(object sender, EventArgs e)
        {
            if (IsDeactivated)
            {
                return;
            }

            // The sender is the card, and its parent is taken to be the row view that the
            // RecyclerView positions. That parent is used to find the adapter index.
            if (sender is View childView && childView.Parent is View parentView)
            {
                var itemViewPosition = _rvAppointments.GetChildAdapterPosition(parentView);
                // The bounds check rejects the trailing null row. It also rejects the -1 that
                // GetChildAdapterPosition returns for a view with no adapter position.
                if (itemViewPosition >= 0 && itemViewPosition < ViewModel.AppointmentsWithExpenses.Count)
                {
                    var model = ViewModel.AppointmentsWithExpenses[itemViewPosition];
                    OpenScreen<AppointmentExpensesScreen>(intent =>
                    {
                        // Passes the tapped appointment's id to AppointmentExpensesScreen under
                        // the appointment_id intent extra.
                        intent.PutExtra("appointment_id", model.AppointmentId);
                    });
                }
            }
        }
    }
}
