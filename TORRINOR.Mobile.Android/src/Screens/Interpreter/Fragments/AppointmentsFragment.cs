/*
 * Shows an interpreter's appointments as a list, with tabs that choose which filter of
 * appointments is shown. OnCreate takes the appointments view model from the shared
 * InterpreterHomeViewModel, restores its state from the bundle and binds the list to its
 * Appointments collection. Each OnStart reloads the data and listens for FilterType changes until
 * OnStop, so the selected tab follows the model. Selecting a tab writes the new filter to the
 * model and reloads. RefreshData checks that the filter did not change while a load was running.
 * Tapping a row opens AppointmentInfoScreen for that appointment.
 */
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Helpers.BundleExtensions;
using TORRINOR.Mobile.Android.Screens.Appointment;
using TORRINOR.Mobile.Android.Screens.Fragments;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.TranslatorApp;
using TORRINOR.Mobile.UIController.Models.TranslatorApp.Appointment;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using System;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Android.Screens.Interpreter.Fragments
{
    /// <summary>
    /// List fragment for the interpreter's appointments; it also answers IRefreshable so the host
    /// can force a server reload.
    /// </summary>
    public class AppointmentsFragment : BaseListFragment<AppointmentItemModel>, IRefreshable
    {
        protected override int LayoutId => Resource.Layout.interpreter_appointment_tab_layout;

        /// <summary>
        /// Subclasses can override this to look up the TabLayout under another id in their own
        /// layout.
        /// </summary>
        protected virtual int TabsId => Resource.Id.tabs;
        protected TabLayout Tabs { get; private set; }

        /// <summary>
        /// Typed as the base view model; every member that needs the filter casts it to
        /// AppointmentsViewModel and skips its work when the cast gives null.
        /// </summary>
        public NorlaroViewModelBase ViewModel { get; protected set; }

        public AppointmentsFragment()
        {
            // Hooked up once per fragment instance in the constructor and never removed, so it
            // lasts as long as the fragment.
            ItemClick += OnItemClick;
        }

        /// <summary>
        /// Row builder: a recycled convertView is reused and only a missing one is inflated, but
        /// the child views are looked up again on every call.
        /// </summary>
        protected override BaseListAdapter<AppointmentItemModel> GetListAdapter()
            => new BaseListAdapter<AppointmentItemModel>((item, convertView, parent, position) =>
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
                // The location line is collapsed when the address is null or empty, so no blank
                // line is left in the row.
                tvLocation.Visibility = string.IsNullOrEmpty(item.AddressName) ? ViewStates.Gone : ViewStates.Visible;
                tvLocation.Text = item.AddressName;
                tvCompany.Text = item.Company;

                ImageHelper.ApplyCircularBitmap(LogoImage, item.CompanyImageUrl);

                return convertView;
            });

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(LayoutId, container, false);
            Tabs = view.FindViewById<TabLayout>(TabsId);
            // The TabLayout's first child is taken as the strip holding the tabs; when it is a
            // LinearLayout its dividers get the main background tint, otherwise the tint is
            // skipped.
            var tabStrip = Tabs.GetChildAt(0) as global::Android.Widget.LinearLayout;
            if (tabStrip != null)
            {
                tabStrip.SetDividerDrawable(new global::Android.Graphics.Drawables.ColorDrawable(new global::Android.Graphics.Color(global::Android.Support.V4.Content.ContextCompat.GetColor(Context, Resource.Color.color_main_bg_tint))));
            }
            // Removed again in OnDestroyView, so each created view has exactly one subscription.
            Tabs.TabSelected += OnTabSelected;
            return view;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Runs before OnCreateView and OnStart, so ViewModel is already set when OnStart calls
            // LocalRefresh.
            ViewModelSetup(savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();
            // Data is reloaded on every start, not only on the first one.
            LocalRefresh();

            if (ViewModel != null)
            {
                // Added here and removed in OnStop, so repeated start and stop cycles never stack
                // handlers.
                ViewModel.PropertyChanged += ViewModelOnPropertyChanged;
            }
        }

        public override void OnStop()
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModelOnPropertyChanged;
            }
            base.OnStop();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);

            // Only an AppointmentsViewModel writes its state; ViewModelSetup reads it back with
            // LoadState on recreation.
            if (ViewModel is AppointmentsViewModel tab)
            {
                tab.SaveState(outState);
            }
        }

        public override void OnDestroy()
        {
            // Clearing the reference makes a load that finishes after destruction find no view
            // model: RefreshData then falls to LocalRefresh, which does nothing.
            ViewModel = null;
            base.OnDestroy();
        }

        public override void OnDestroyView()
        {
            Tabs.TabSelected -= OnTabSelected;
            base.OnDestroyView();
        }

        #region Private

        private void UpdateUI()
        {
            if (ViewModel == null)
            {
                return;
            }

            var viewModel = ViewModel as AppointmentsViewModel;
            if (viewModel == null)
            {
                return;
            }

            if (Tabs != null)
            {
                // The tab index equals the filter's integer value, e.g. a filter with value 1
                // selects the second tab. Selecting it fires OnTabSelected, which returns early
                // because the filter already matches.
                var tab = Tabs.GetTabAt((int)viewModel.FilterType);
                tab?.Select();
            }
        }

        private void ViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a FilterType change resyncs the tabs; all other property changes are ignored.
            if (e.PropertyName == nameof(AppointmentsViewModel.FilterType))
            {
                UpdateUI();
                return;
            }
        }

        #endregion

        #region Protected

        protected virtual void ViewModelSetup(Bundle savedInstanceState)
        {
            // The view model lives in the InterpreterHomeViewModel that Models.GetOrCreate
            // returns, and its saved state is loaded before the fragment uses it.
            var viewModel = Models.GetOrCreate<InterpreterHomeViewModel>().AppointmentsViewModel;
            viewModel.LoadState(savedInstanceState);
            ViewModel = viewModel;
            // The list is bound to the Appointments collection once, at creation.
            SetItems(viewModel.Appointments);
        }

        #endregion

        #region IRefreshable

        public virtual void Refresh()
        {
            if (ViewModel != null)
            {
                // Forces a server load through LoadFromServer, while LocalRefresh goes through
                // Load.
                RefreshData(async () => await (ViewModel as AppointmentsViewModel).LoadFromServer());
            }
        }

        /// <summary>
        /// Shows the current filter from the cached lists; the server is asked only when they are stale.
        /// </summary>
        protected virtual void LocalRefresh()
        {
            if (ViewModel != null)
            {
                RefreshData(async () => await ViewModel.Load());
            }
        }

        /// <summary>
        /// The filter is captured before the load and compared after it. If the user switched from
        /// tab 0 to tab 1 while a load for tab 0 ran, the filters differ, so errors are not shown
        /// for the stale result and LocalRefresh loads again for tab 1.
        /// </summary>
        protected virtual async void RefreshData(Func<Task> loadAsync)
        {
            var appointmentsViewModel = ViewModel as AppointmentsViewModel;
            var filter = appointmentsViewModel.FilterType;
            await loadAsync();
            appointmentsViewModel = ViewModel as AppointmentsViewModel;
            if (appointmentsViewModel != null && appointmentsViewModel.FilterType == filter)
            {
                ValidationHelper.CheckOrShowError();
                UpdateUI();
                return;
            }
            else
            {
                LocalRefresh();
            }
        }

        protected virtual void OnTabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            // Tab position maps to the filter enum, matching UpdateUI. The early return on an
            // unchanged filter stops the programmatic Select in UpdateUI from starting another
            // load.
            var filter = (AppointmentsViewModel.FilterTypeEnum)e.Tab.Position;
            var viewModel = ViewModel as AppointmentsViewModel;
            if (viewModel == null || viewModel.FilterType == filter)
            {
                return;
            }
            viewModel.FilterType = filter;
            LocalRefresh();
        }
        #endregion

        #region Slider

        private void OnItemClick(AppointmentItemModel item)
        {
            // The id is read before the lambda, so the intent gets the value and not the item.
            var id = item.AppointmentId;
            IoCHelper.Resolve<ScreenManager>().OpenScreen<AppointmentInfoScreen>(Activity, intent =>
            {
                intent.PutExtra("appointment_id", id);
            });
            // The new screen slides in while the current one stays still.
            Activity.OverridePendingTransition(Resource.Animation.screen_slider_in, Resource.Animation.screen_no_slider);
        }

        #endregion
    }
}
