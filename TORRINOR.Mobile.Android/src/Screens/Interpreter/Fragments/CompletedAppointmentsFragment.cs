/*
 * Shows an interpreter's completed appointments as a list, with tabs for a filter, pull-to-refresh
 * and page-by-page loading as the user scrolls. The view model comes from the hosting activity
 * through IInterpreterHomeViewModelProvider, read in OnAttach and again in OnActivityCreated.
 * OnStart creates the adapter once and points it at the view model's Appointments. A spinner
 * footer stays on the list only while HasMorePages is true. A pull-to-refresh load shows errors.
 * Tab switches and Refresh clear old errors instead. Scrolling to the footer fetches the next
 * page. Tapping a row opens AppointmentInfoScreen for that appointment.
 */
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Screens.Appointment;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.Android.Screens.Interpreter.Interfaces;
using TORRINOR.Mobile.UIController.Models.TranslatorApp;
using TORRINOR.Mobile.UIController.Models.TranslatorApp.Appointment;
using Object = Java.Lang.Object;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Android.Screens.Interpreter.Fragments
{
    /// <summary>
    /// Built on the support ListFragment rather than the shared list base, so it manages its own
    /// adapter, footer and refresh control.
    /// </summary>
    public class CompletedAppointmentsFragment : ListFragment, IRefreshable
    {
        private TabLayout _tabLayout;
        private SwipeRefreshLayout _swipeRefreshLayout;
        /// <summary>
        /// Spinner made in code and used as the list footer to show that another page can still be
        /// loaded.
        /// </summary>
        private ProgressBar _pbLoading;

        public CompletedAppointmentsViewModel ViewModel { get; private set; }

        /// <summary>
        /// If the context is not a provider, or the provider returns no home view model, ViewModel
        /// keeps its previous value; while it is null, each handler returns without work.
        /// </summary>
        public override void OnAttach(Context context)
        {
            base.OnAttach(context);
            if (context is IInterpreterHomeViewModelProvider provider)
            {
                var homeViewModel = provider.GetInterpreterHomeViewModel();
                if (homeViewModel != null)
                {
                    ViewModel = homeViewModel.CompletedAppointmentsViewModel;
                }
            }
        }

        /// <summary>
        /// Read again once the activity exists, replacing the reference taken in OnAttach.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (Activity is IInterpreterHomeViewModelProvider provider)
            {
                var homeViewModel = provider.GetInterpreterHomeViewModel();
                if (homeViewModel != null)
                {
                    ViewModel = homeViewModel.CompletedAppointmentsViewModel;
                }
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.interpreter_completed_appointments_layout, container, false);

            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.tabs);
            // Same divider tint on the tab strip as in the appointments list, applied only when
            // the first child is a LinearLayout.
            var tabStrip = _tabLayout.GetChildAt(0) as LinearLayout;
            if (tabStrip != null)
            {
                tabStrip.SetDividerDrawable(new global::Android.Graphics.Drawables.ColorDrawable(new global::Android.Graphics.Color(global::Android.Support.V4.Content.ContextCompat.GetColor(Context, Resource.Color.color_main_bg_tint))));
            }
            // These three subscriptions are removed in OnDestroyView.
            _tabLayout.TabSelected += TabLayoutOnTabSelected;

            _swipeRefreshLayout = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
            _swipeRefreshLayout.Refresh += SwipeRefreshLayoutOnRefresh;

            // The footer spinner is transparent and tinted with the branding colour.
            _pbLoading = new ProgressBar(Context);
            _pbLoading.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            Branding.TintProgressBar(_pbLoading);

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            ListView.ChoiceMode = ChoiceMode.Single;
            ListView.Scroll += ListViewOnScroll;
            // The footer is added as not selectable, and this happens before OnStart sets the
            // adapter.
            ListView.AddFooterView(_pbLoading, null, false);
        }

        public override void OnStart()
        {
            base.OnStart();
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged += ViewModelOnPropertyChanged;
                // The adapter is created once and kept over stop and start; Items is reassigned on
                // each start so it follows the current view model's collection.
                if (ListAdapter == null)
                {
                    ListAdapter = CreateListAdapter();
                }
                ((BaseListAdapter<AppointmentItemModel>)ListAdapter).Items = ViewModel.Appointments;
            }
            // Runs even without a view model; UpdateUI then returns at once.
            UpdateUI();
        }

        public override void OnStop()
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModelOnPropertyChanged;
            }
            base.OnStop();
        }

        public override void OnDestroyView()
        {
            // Undoes the subscriptions made in OnCreateView and OnViewCreated.
            ListView.Scroll -= ListViewOnScroll;
            _tabLayout.TabSelected -= TabLayoutOnTabSelected;
            _swipeRefreshLayout.Refresh -= SwipeRefreshLayoutOnRefresh;
            base.OnDestroyView();
        }

        public override void OnDestroy()
        {
            // Later async handlers find no view model and return early.
            ViewModel = null;
            base.OnDestroy();
        }

        #region IRefreshable

        public async void Refresh()
        {
            // Loads without showing errors; LoadData then clears earlier ones.
            await LoadData();
        }

        #endregion

        #region Private

        /// <summary>
        /// Precondition: ViewModel may be null, in which case nothing loads. With displayErrors
        /// true, errors are shown; otherwise old ones are cleared. The tabs and footer are resynced
        /// after the load.
        /// </summary>
        private async Task LoadData(bool displayErrors = false)
        {
            if (ViewModel == null)
            {
                return;
            }

            await ViewModel.Load();

            if (displayErrors)
            {
                ValidationHelper.CheckOrShowError();
            }
            else
            {
                ValidationHelper.ClearOldErrors();
            }

            UpdateUI();
        }

        /// <summary>
        /// Expects a non-null ViewModel; its only caller, ListViewOnScroll, checks that first.
        /// </summary>
        private async Task LoadNextData()
        {
            await ViewModel.LoadNextItems();
            ValidationHelper.CheckOrShowError();
        }

        private void UpdateUI()
        {
            if (ViewModel == null)
            {
                return;
            }

            if (_tabLayout != null)
            {
                // The tab index equals the filter's integer value.
                var tab = _tabLayout.GetTabAt((int)ViewModel.FilterType);
                tab?.Select();
            }

            UpdateRefreshControlUI();
        }

        private void UpdateRefreshControlUI()
        {
            if (ViewModel == null)
            {
                return;
            }

            if (ListView == null)
            {
                return;
            }

            // The footer is removed before being added so it is never on the list twice; with no
            // more pages it is only removed.
            if (ViewModel.HasMorePages)
            {
                ListView.RemoveFooterView(_pbLoading);
                ListView.AddFooterView(_pbLoading, null, false);
            }
            else
            {
                ListView.RemoveFooterView(_pbLoading);
            }
        }

        /// <summary>
        /// Builds the same row as the appointments list: reuses convertView when given, inflates
        /// the row layout otherwise, and hides the location line when the address is empty.
        /// </summary>
        private BaseListAdapter<AppointmentItemModel> CreateListAdapter()
        {
            return new BaseListAdapter<AppointmentItemModel>((item, convertView, parent, position) =>
            {
                if (convertView == null)
                {
                    var layoutInfater = Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
                    convertView = layoutInfater.Inflate(Resource.Layout.row_appointment_list_item, null);
                }

                var ivImageType = convertView.FindViewById<ImageView>(Resource.Id.ivImageType);
                var tvAppointmentId = convertView.FindViewById<TextView>(Resource.Id.tvAppointmentId);
                var tvDate = convertView.FindViewById<TextView>(Resource.Id.tvDate);
                var tvCustomerDepartment = convertView.FindViewById<TextView>(Resource.Id.tvCustomerDepartment);
                var tvLocation = convertView.FindViewById<TextView>(Resource.Id.tvLocation);
                var tvCompany = convertView.FindViewById<TextView>(Resource.Id.tvCompany);
                var LogoImage = convertView.FindViewById<ImageView>(Resource.Id.LogoImage);

                var imageResourceId = AppointmentsHelper.GetAppointmentCommunicationTypeResourceId(item.CommunicationType);
                ivImageType.SetBackgroundResource(imageResourceId);

                tvAppointmentId.Text = item.AppointmentIdFormated;
                tvDate.Text = item.DateAndDuration.ToString();
                tvCustomerDepartment.Text = item.RequestorInformation;
                tvLocation.Visibility = string.IsNullOrEmpty(item.AddressName) ? ViewStates.Gone : ViewStates.Visible;
                tvLocation.Text = item.AddressName;
                tvCompany.Text = item.Company;

                ImageHelper.ApplyCircularBitmap(LogoImage, item.CompanyImageUrl);

                return convertView;
            });
        }

        #endregion

        #region Events

        private async void ListViewOnScroll(object sender, AbsListView.ScrollEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            if (ViewModel.Appointments.Count == 0)
            {
                return;
            }

            // The footer counts as one extra row, so the bottom is reached when first plus visible
            // rows equal the count plus one. Example: 20 appointments, first visible 14, 7 visible
            // gives 21 = 20 + 1, so the next page is loaded if HasMorePages.
            if ((e.FirstVisibleItem + e.VisibleItemCount == ViewModel.Appointments.Count + 1) && ViewModel.HasMorePages)
            {
                await LoadNextData();
            }
        }

        private async void SwipeRefreshLayoutOnRefresh(object sender, EventArgs e)
        {
            // The pull-to-refresh spinner is stopped only after the load finishes, and only when
            // the layout still exists.
            await LoadData(true);
            if (_swipeRefreshLayout != null)
            {
                _swipeRefreshLayout.Refreshing = false;
            }
        }

        private async void TabLayoutOnTabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }

            // The tab position is cast straight to the filter enum, then the data is reloaded for
            // it.
            ViewModel.FilterType = (CompletedAppointmentsViewModel.FilterTypeEnum)e.Tab.Position;

            await LoadData();
        }

        private void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only HasMorePages matters here; it decides whether the footer is shown.
            if (e.PropertyName == nameof(CompletedAppointmentsViewModel.HasMorePages))
            {
                UpdateRefreshControlUI();
                return;
            }
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);

            if (ListAdapter == null)
            {
                return;
            }

            // The position indexes the adapter's Items directly; the footer was added as not
            // selectable.
            var item = ((BaseListAdapter<AppointmentItemModel>)ListAdapter).Items[position];

            if (item == null)
            {
                return;
            }

            // Uses the same "appointment_id" extra key as the appointments list.
            var intent = new Intent(Context, typeof(AppointmentInfoScreen));
            intent.PutExtra("appointment_id", item.AppointmentId);
            StartActivity(intent);
            Activity.OverridePendingTransition(Resource.Animation.screen_slider_in, Resource.Animation.screen_no_slider);
        }
        #endregion
    }
}
