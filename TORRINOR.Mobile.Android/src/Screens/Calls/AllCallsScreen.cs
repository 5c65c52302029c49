/*
 * Shows the call history in a swipe-to-refresh list, with a status badge that reflects the view
 * model's online state. The view model's Load fills its Calls collection, and the adapter is
 * pointed at that same collection in OnStart, after each load and on every collection change. Data
 * loads once per resume: OnPause clears _dataUpdated, OnResume calls UpdateData, and a
 * pull-to-refresh loads again without that guard. Each asynchronous step re-checks IsDeactivated
 * after awaiting, so no view is touched once the screen is gone. When a call permission is
 * granted, a pending call item is dialed through the view model and the screen closes on success.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Collections.Specialized;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Helpers.BundleExtensions;
using TORRINOR.Mobile.Android.Platform;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Domain.Models.Calls;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Calls;
using ThemeHelper = TORRINOR.Mobile.UIController.Theming.ThemeHelper;

namespace TORRINOR.Mobile.Android.Screens.Calls
{
    /// <summary>
    /// SingleTask keeps one instance in its task, and declaring Orientation in ConfigurationChanges
    /// means rotation does not recreate the activity, so the fields and the loaded list survive it.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme.NorlaRo",
        LaunchMode = LaunchMode.SingleTask,
        ConfigurationChanges = ConfigChanges.Orientation
    )]
    public class AllCallsScreen : CallStateScreenBase<AllCallsViewModel>
    {
        #region Controls

        private TextView _actionBarTitle;
        private View _vRoot;
        private View _vCallerStatus;
        private AppCompatTextView _tvCallerStatus;
        private SwipeRefreshLayout _swipeRefreshLayout;
        private RecyclerView _rvCalls;

        #endregion

        #region Private members
        /// <summary>
        /// Set back to true whenever a permission request or call attempt ends without closing the
        /// screen.
        /// </summary>
        private bool _callItemsEnabled = true;
        /// <summary>
        /// True once the current resume has started a load; cleared in OnPause so the next resume
        /// loads again.
        /// </summary>
        private bool _dataUpdated;
        private LinearLayoutManager _recyclerViewLayoutManager;
        private RecyclerViewAdapterBase<CallModel> _recyclerViewAdapter;
        /// <summary>
        /// The call to place once the call permission result arrives; cleared after each attempt.
        /// </summary>
        private CallModel _selectedCallItem;

        #endregion

        #region Overrides

        public override string Tag => "AllCallsScreen";

        public override bool OnSupportNavigateUp()
        {
            CloseAnimated();

            return true;
        }

        public override void OnBackPressed()
        {
            CloseAnimated();
        }

        protected override AllCallsViewModel GetViewModel()
        {
            // Reuses an existing view model and creates one through the factory only when none is
            // set yet.
            return ViewModel ?? ModelFactory.Create<AllCallsViewModel>();
        }

        /// <summary>
        /// Handles only request code 1 here and passes every other code to the base class. A grant
        /// with a pending item awaits MakeCall: success closes the screen, failure shows the
        /// validation error and re-enables the items. A denial only re-enables the items.
        /// </summary>
        public async override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (ViewModel == null)
            {
                return;
            }

            if (requestCode == 1)
            {
                if (PermissionCheckManager.OnRequestPermissionsResult(requestCode, permissions, grantResults))
                {
                    if (_selectedCallItem != null)
                    {
                        var result = await ViewModel.MakeCall(_selectedCallItem);
                        if (result)
                        {
                            CloseAnimated();
                        }
                        else
                        {
                            ValidationHelper.CheckOrShowError();
                            _callItemsEnabled = true;
                        }

                        // Cleared whether the call succeeded or failed, so a later grant does not
                        // dial the same item again.
                        _selectedCallItem = null;
                    }
                }
                else
                {
                    _callItemsEnabled = true;
                }
            }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }

        #endregion

        #region Lifecycle methods

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The skin is applied before base.OnCreate and before the layout is inflated.
            Branding.ApplySkin(this);
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_all_calls);

            AddToolbar(Resource.Id.toolbarAllCalls);

            var toolbar = FindViewById(Resource.Id.toolbarAllCalls);

            _actionBarTitle = FindViewById<TextView>(Resource.Id.tvActionBarTitle);
            _vRoot = FindViewById<View>(Resource.Id.vRoot);
            _vCallerStatus = FindViewById<View>(Resource.Id.vCallerStatus);
            _tvCallerStatus = FindViewById<AppCompatTextView>(Resource.Id.tvCallerStatus);
            _swipeRefreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
            _swipeRefreshLayout.Refresh += SwipeRefreshLayoutOnRefresh;
            // The refresh indicator shows from the start and is turned off by UpdateUI when the
            // first load finishes.
            _swipeRefreshLayout.Refreshing = true;

            _rvCalls = FindViewById<RecyclerView>(Resource.Id.rvCalls);
            _recyclerViewLayoutManager = new LinearLayoutManager(this);
            _rvCalls.SetLayoutManager(_recyclerViewLayoutManager);
            _recyclerViewAdapter = new RecyclerViewAdapterBase<CallModel>(
                (holder, item) =>
                {
                    // Only non-null items are bound, and the cast assumes every non-null item is
                    // shown in an AllCallsItemViewHolder.
                    if (item != null)
                    {
                        var viewHolder = (AllCallsItemViewHolder)holder;
                        viewHolder.TvLanguages.Text = item.LanguagesFormatted;
                        viewHolder.TvServiceType.Text = item.ServiceType?.Name;
                        viewHolder.TvDateTimeInfo.Text = item.DateAndTime?.ToString();
                        viewHolder.TvDuration.Text = item.Duration?.ToString();
                        if (item.IsVideo)
                        {
                            viewHolder.IvCallTypeIcon.SetImageResource(Resource.Drawable.video_call);
                        }
                        else
                        {
                            viewHolder.IvCallTypeIcon.SetImageResource(Resource.Drawable.phone_call);
                        }

                        if (item.IsFailed)
                        {
                            viewHolder.VStatus.SetBackgroundColor(ThemeHelper.Theme.Danger.ToAndroidColor());
                        }
                        else
                        {
                            viewHolder.VStatus.SetBackgroundColor(ThemeHelper.Theme.Success.ToAndroidColor());
                        }

                        // Removing the handler before adding it keeps a recycled holder from
                        // firing the click handler twice.
                        viewHolder.CardView.Click -= RecyclerItemViewOnClick;
                        viewHolder.CardView.Click += RecyclerItemViewOnClick;
                    }
                },
                (parent, viewType) =>
                {
                    // View type 1 inflates a call row and 0 a progress row; any other type returns
                    // null.
                    if (viewType == 1)
                    {
                        var view = LayoutInflater.From(this).Inflate(Resource.Layout.recyclerview_item_call, parent, false);
                        var viewHolder = new AllCallsItemViewHolder(view);

                        return viewHolder;
                    }
                    else if (viewType == 0)
                    {
                        var view = LayoutInflater.From(this).Inflate(Resource.Layout.item_progress, parent, false);
                        var viewHolder = new ProgressViewHolder(view);

                        return viewHolder;
                    }

                    return null;
                }
            );
            _rvCalls.SetAdapter(_recyclerViewAdapter);

            _tvCallerStatus.Text = null;

            if (savedInstanceState != null)
            {
                // State is restored only after the views exist, and only when the activity is
                // being recreated.
                ViewModel?.LoadState(savedInstanceState);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            UpdateRecyclerViewAdapterItems();
            if (ViewModel != null)
            {
                // Subscribes after the adapter is given the current collection; OnStop removes
                // this handler, so changes are ignored while the screen is stopped.
                ViewModel.Calls.CollectionChanged += CallsOnCollectionChanged;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Loads at most once per resume because of _dataUpdated.
            UpdateData();
        }

        protected override void OnPause()
        {
            _dataUpdated = false;

            base.OnPause();
        }

        protected override void OnStop()
        {
            if (ViewModel != null)
            {
                ViewModel.Calls.CollectionChanged -= CallsOnCollectionChanged;
            }

            base.OnStop();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            ViewModel?.SaveState(outState);
        }

        protected override void OnDestroy()
        {
            if (_swipeRefreshLayout != null)
            {
                _swipeRefreshLayout.Refresh -= SwipeRefreshLayoutOnRefresh;
            }

            if (_rvCalls != null)
            {
                _rvCalls.ClearOnScrollListeners();
            }

            base.OnDestroy();
        }

        #endregion

        #region Private methods

        private void UpdateData()
        {
            // The flag is set before the deactivation check, so a deactivated screen does not load
            // again until OnPause clears the flag.
            if (_dataUpdated)
            {
                return;
            }

            _dataUpdated = true;

            if (IsDeactivated)
            {
                return;
            }

            LoadData();
        }

        private async Task LoadData()
        {
            await ViewModel.Load();

            // The screen may have been deactivated while Load was awaited, so the views are not
            // updated in that case.
            if (IsDeactivated)
            {
                return;
            }

            ValidationHelper.CheckOrShowError();
            UpdateUI();
        }

        private void UpdateUI()
        {
            if (IsDeactivated)
            {
                return;
            }

            // Stops the indicator started in OnCreate or by a pull-to-refresh.
            _swipeRefreshLayout.Refreshing = false;

            UpdateRecyclerViewAdapterItems();
            UpdateCallerStatusUI();
        }

        private void UpdateCallerStatusUI()
        {
            if (IsDeactivated)
            {
                return;
            }

            // IsOnline selects both the label and the badge drawable: the green ellipse when
            // online, the blue one when not.
            _tvCallerStatus.Text = Resources.GetString(ViewModel.IsOnline ? Resource.String.LabelComeOnline : Resource.String.LabelGoOffline);
            _vCallerStatus.SetBackgroundResource(ViewModel.IsOnline ? Resource.Drawable.shape_ellipse_torrinor_green : Resource.Drawable.shape_ellipse_torrinor_blue);
        }

        private void UpdateRecyclerViewAdapterItems()
        {
            if (IsDeactivated)
            {
                return;
            }

            // Assigns the view model's collection itself, so the adapter shows whatever Calls
            // currently holds.
            _recyclerViewAdapter.Items = ViewModel.Calls;
        }

        #endregion

        #region Handlers

        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            base.OnModelPropertyChanged(sender, propertyChangedEventArgs);

            // An IsOnline change refreshes only the badge; any other property change runs the full
            // UpdateUI, which also stops the refresh indicator and resets the list.
            if (propertyChangedEventArgs.PropertyName == nameof(AllCallsViewModel.IsOnline))
            {
                UpdateCallerStatusUI();
            }
            else
            {
                UpdateUI();
            }
        }

        private void CallsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateRecyclerViewAdapterItems();
        }

        /// <summary>
        /// Pull-to-refresh loads without the _dataUpdated guard, then stops the indicator unless
        /// the screen was deactivated while loading.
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

        private async void RecyclerItemViewOnClick(object sender, EventArgs e)
        {
            // Taps are ignored while the screen is deactivated or when the application type is the
            // branded client.
            if (IsDeactivated || ApplicationSettings.ApplicationType == ApplicationType.BrandedClient)
            {
                return;
            }
        }

        #endregion
    }
}
