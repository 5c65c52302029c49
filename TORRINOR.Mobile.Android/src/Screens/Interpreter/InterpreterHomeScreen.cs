/*
 * Hosts the interpreter's home: a four-tab pager, a slide-out side menu and a toolbar, all kept in
 * step with an InterpreterHomeViewModel. Selecting a page sets the view model's CurrentViewModel,
 * and UpdateUI maps CurrentViewModel back to a page index. UpdateUI also refreshes the tab
 * counters, the tab enabled state, the menu visibility and badge, and the refresh button. Data
 * loads on resume through LoadData, which the _dataUpdated flag limits to one run per resume;
 * OnPause clears the flag. Hub-connection updates are handled only between OnStart and OnStop, and
 * model changes are posted to the main thread before touching views.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using com.refractored;
using TORRINOR.Mobile.Android.Adapters;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Helpers.BundleExtensions;
using TORRINOR.Mobile.Android.Platform;
using TORRINOR.Mobile.Android.Screens.Appointment;
using TORRINOR.Mobile.Android.Screens.Appointment.Interfaces;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Android.Screens.Calls;
using TORRINOR.Mobile.Android.Screens.Expenses;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.Android.Screens.Interpreter.Fragments;
using TORRINOR.Mobile.Android.Screens.Interpreter.Interfaces;
using TORRINOR.Mobile.Android.Screens.Note;
using TORRINOR.Mobile.Android.Widgets;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models;
using TORRINOR.Mobile.UIController.Models.Appointment;
using TORRINOR.Mobile.UIController.Models.TranslatorApp;
using MenuItem = TORRINOR.Mobile.Android.Screens.MenuItem;
using OrientationMode = Android.Content.PM.ScreenOrientation;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Android.Screens.Interpreter
{
    /// <summary>
    /// SingleTask reuses one existing instance of the screen instead of stacking new ones.
    /// Orientation is listed as a configuration change the activity handles itself.
    /// </summary>
    [Activity(
        Theme = "@style/AppTheme.NorlaRo",
        ConfigurationChanges = ConfigChanges.Orientation,
        LaunchMode = LaunchMode.SingleTask)]
    public class InterpreterHomeScreen : 
        CallStateScreenBase<InterpreterHomeViewModel>,
        IMenuDataProvider,
        IInterpreterHomeViewModelProvider,
        IScheduledAppointmentsViewModelProvider
    {
        /// <summary>
        /// Used as the log tag in LoadData.
        /// </summary>
        public override string Tag => nameof(InterpreterHomeScreen);

        /// <summary>
        /// Built by AddMenu. Items are addressed by position: index 0 (Accounts) has its visibility
        /// toggled in UpdateUI, and index 2 (Notes) carries the badge.
        /// </summary>
        public Screens.Menu MenuData { get; set; }

        HomePagerAdapter _pagerAdapter;

        RelativeLayout _root;

        PagerSlidingTabStrip _tabs;
        ManualViewPager _pager;

        MenuFragment _menu;

        Toolbar _toolbar;

        /// <summary>
        /// Set before the load starts so repeated OnResume calls don't load twice. OnPause clears
        /// it, and so does a failed validation after loading, so the next resume loads again.
        /// </summary>
        bool _dataUpdated;
        /// <summary>
        /// These indices must match the order of the AddPage calls in OnCreate: 0 completed, 1
        /// on-demand, 2 appointments, 3 scheduled.
        /// </summary>
        int ConfirmPage => 0;
        int CallertPage => 1;
        int AppointmentsPage => 2;
        int ScheduledCallsPage => 3;

        public InterpreterHomeViewModel GetInterpreterHomeViewModel()
        {
            return ViewModel;
        }

        public ScheduledAppointmentsViewModel GetScheduledAppointmentsViewModel()
        {
            return ViewModel?.ScheduledAppointmentsViewModel;
        }

        /// <summary>
        /// Pops a pushed fragment first. With an empty back stack, the task is moved to the
        /// background instead of finishing, so the home screen stays alive.
        /// </summary>
        public override void OnBackPressed()
        {
            if (SupportFragmentManager.BackStackEntryCount > 0)
            {
                SupportFragmentManager.PopBackStack();
                return;
            }

            MoveTaskToBack(true);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.screen_interpreter_home);

            _root = FindViewById<RelativeLayout>(Resource.Id.root);

            // The fragment helpers reuse fragments the FragmentManager already restored after
            // recreation, so the pages don't end up holding duplicate instances.
            _pagerAdapter = new HomePagerAdapter(SupportFragmentManager);
            _pagerAdapter.AddPage(GetString(Resource.String.Home_Tabs_PendingCallsTitle), CompletedAppointmentsFragment());
            _pagerAdapter.AddPage(GetString(Resource.String.Home_Tabs_OnDemand), OnDemandFragment());
            _pagerAdapter.AddPage(GetString(Resource.String.Home_Tabs_Calls), AppointmentsFragment());
            _pagerAdapter.AddPage(GetString(Resource.String.Home_Tabs_ScheduledCalls), ScheduledAppointmentsFragment());

            _pager = FindViewById<ManualViewPager>(Resource.Id.interpreter_home_viewpage_pager);
            _pager.Adapter = _pagerAdapter;
            _pager.PageSelected += OnPageSelected;
            // Opens on the on-demand page until LoadData's UpdateUI moves the pager to the page
            // matching CurrentViewModel.
            _pager.CurrentItem = 1;
            _pager.AddOnPageChangeListener(_pagerAdapter);
            _pager.PageScrollStateChanged += OnPageScrollStateChanged;
            _pager.SwipingEnabled = true;

            _tabs = FindViewById<PagerSlidingTabStrip>(Resource.Id.interpreter_home_viewpage_tabs);
            _tabs.FillViewport = false;
            _tabs.SetViewPager(_pager);
            // The indicator is hidden at rest. OnPageScrollStateChanged shows it only while a
            // swipe is in progress.
            _tabs.IndicatorHeight = 0;

            _toolbar = FindViewById<Toolbar>(Resource.Id.toolbar_actionbar);
            SetSupportActionBar(_toolbar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(false);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            // The up button shows the burger icon, and OnOptionsItemSelected opens the side menu
            // when it is tapped.
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.burger_menu_icon);

            // Must come after the pager and adapter are set up, because AddMenu calls UpdateUI,
            // which uses _pager and _pagerAdapter.
            AddMenu();

            AddLoader(Resource.Id.layout_loader);

            // Paired with SaveState in OnSaveInstanceState, so completed-appointment state
            // survives recreation.
            ViewModel.CompletedAppointmentsViewModel.LoadState(savedInstanceState);

            PermissionCheckManager.RequestCallPermissionsIfNeeded(ApplicationContext, this);
            PermissionCheckManager.CheckPlayServices(this);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Subscribed here and removed in OnStop, so hub updates only reach a started screen
            // and each start adds one handler.
            if (ViewModel != null) ViewModel.UpdateHubConnected += ViewModelOnUpdateHubConnected;
        }

        protected override void OnPause()
        {
            // Clearing the flag makes the next OnResume run a full load.
            _dataUpdated = false;
            base.OnPause();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            ViewModel?.CompletedAppointmentsViewModel.SaveState(outState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            LoadData();
        }

        protected override void OnStop()
        {
            if (ViewModel != null) ViewModel.UpdateHubConnected -= ViewModelOnUpdateHubConnected;
            base.OnStop();
        }

        public override void OnRequestPermissionsResult(int requestCode,
        string[] permissions,[GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            // With no view model, the result is dropped and not even passed to the base class.
            if (ViewModel == null) return;

            // Request code 1 goes to PermissionCheckManager; other codes go to the base class.
            if (requestCode == 1)
            {
                PermissionCheckManager.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                return;
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_interpreter_home, menu);
            // The refresh button is hidden on the on-demand and completed pages and when there is
            // no view model. UpdateUI calls InvalidateOptionsMenu, so this check runs again after
            // each page change.
            menu?.FindItem(Resource.Id.menu_button_refresh)?.SetVisible(ViewModel != null
                                       && ViewModel.CurrentViewModel != ViewModel.InterpreterViewModel
                                       && ViewModel.CurrentViewModel != ViewModel.CompletedAppointmentsViewModel);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == global::Android.Resource.Id.Home)
            {
                _menu?.Open();
                return true;
            }

            if (item.ItemId == Resource.Id.menu_button_refresh)
            {
                // Refresh reaches every attached fragment that implements IRefreshable, not just
                // the visible page.
                foreach (var fragment in SupportFragmentManager.Fragments)
                {
                    (fragment as IRefreshable)?.Refresh();
                }
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        CompletedAppointmentsFragment CompletedAppointmentsFragment()
        {
            return SupportFragmentManager.Fragments?
                .OfType<CompletedAppointmentsFragment>()
                .Select(f => f)
                .FirstOrDefault() ?? new CompletedAppointmentsFragment();
        }

        OnDemandFragment OnDemandFragment()
        {
            return SupportFragmentManager.Fragments?
                .OfType<OnDemandFragment>()
                .Select(f => f)
                .FirstOrDefault() ?? new OnDemandFragment();
        }

        AppointmentsFragment AppointmentsFragment()
        {
            return SupportFragmentManager.Fragments?
                .OfType<AppointmentsFragment>()
                .Select(f => f)
                .FirstOrDefault() ?? new AppointmentsFragment();
        }

        ScheduledAppointmentsFragment ScheduledAppointmentsFragment()
        {
            return SupportFragmentManager.Fragments?
                .OfType<ScheduledAppointmentsFragment>()
                .Select(f => f)
                .FirstOrDefault() ?? new ScheduledAppointmentsFragment();
        }

        /// <summary>
        /// Items are added in a fixed order, so the positional indices used by SetVisible(0) and
        /// SetBadge(2) stay valid. Accounts starts hidden until UpdateUI shows it for multi-account
        /// users.
        /// </summary>
        void AddMenu()
        {
            var menuData = new Screens.Menu();

            menuData.Add(new MenuItem
            {
                Title = Resources.GetString(Resource.String.Base_Menu_Accounts),
                IconResId = Resource.Drawable.icons_account,
                Action = OpenAccountsScreen,
                Hidden = true
            });

            menuData.Add(new MenuItem
            {
                Title = Resources.GetString(Resource.String.Base_Menu_ViewCalls),
                IconResId = Resource.Drawable.icons_call_phone,
                Action = OpenCallLogScreen
            });

            menuData.Add(new MenuItem
            {
                Title = Resources.GetString(Resource.String.Base_Menu_ViewNotes),
                IconResId = Resource.Drawable.icons_notes,
                Action = OpenNotesScreen
            });

            menuData.Add(new MenuItem
            {
                Title = Resources.GetString(Resource.String.Base_Menu_ViewExpenses),
                IconResId = Resource.Drawable.icons_expenses,
                Action = OpenExpensesScreen
            });

            menuData.Add(new MenuItem
            {
                Title = Resources.GetString(Resource.String.Base_Menu_Settings),
                IconResId = Resource.Drawable.icons_settings,
                Action = OpenInterpreterSettingsScreen
            });

            MenuData = menuData;
            UpdateUI();

            // Each menu item's Action runs through OnMenuItemClick.
            _menu = new MenuFragment(ModelFactory.Create<NavigationViewModel>());
            _menu.ItemSelected += OnMenuItemClick;

            ShowFragment(Resource.Id.screen_menu, _menu);
        }

        /// <summary>
        /// Is async void, so exceptions from ViewModel.Load aren't returned to OnResume. The steps
        /// are: authentication gate, one-load guard, load, a lifecycle check after the await, UI
        /// update, validation, then image service setup.
        /// </summary>
        async void LoadData()
        {
            LogHelper.Call(Tag, nameof(LoadData), (string)null);

            // Runs before the authentication check, so an unauthenticated user is sent to sign-in
            // and nothing is loaded.
            ShowSignInScreenIfNeeded();
            if (!UserAuthService.IsAuthenticated) return;

            if (ViewModel == null) return;
            if (_dataUpdated) return;
            _dataUpdated = true;

            await ViewModel.Load();

            // The activity may have been paused or destroyed while Load was awaited, so views
            // aren't touched after that.
            if (IsDeactivated) return;

            UpdateUI();

            // On a false result the guard is reset so a later resume retries. The image service is
            // still configured afterwards.
            if (!ValidationHelper.CheckOrShowError(null, LoadData, false))
            {
                _dataUpdated = false;
            }

            await ImageHelper.ConfigureImageService(false);
        }

        void OpenAccountsScreen()
        {
            OpenScreen<AccountsScreen>(Resource.Animation.slide_stay, Resource.Animation.slide_out_right);
        }

        void OpenCallLogScreen()
        {
            OpenScreen<AllCallsScreen>(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
        }

        void OpenNotesScreen()
        {
            OpenScreen<AllNotesScreen>(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
        }

        void OpenExpensesScreen()
        {
            OpenScreen<AllExpensesScreen>(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
        }

        void OpenInterpreterSettingsScreen()
        {
            OpenScreen<InterpreterSettingsScreen>(Resource.Animation.slide_stay, Resource.Animation.slide_out_right);
        }

        /// <summary>
        /// Maps CurrentViewModel to a page index and falls back to ConfirmPage when nothing
        /// matches. For example, AppointmentsViewModel gives page 2, and the pager is moved there.
        /// </summary>
        void UpdateUI()
        {
            var currentItem = ConfirmPage;

            if (ViewModel.CurrentViewModel == ViewModel.CompletedAppointmentsViewModel)
            {
                currentItem = ConfirmPage;
            }
            else if (ViewModel.CurrentViewModel == ViewModel.InterpreterViewModel)
            {
                currentItem = CallertPage;
            }
            else if (ViewModel.CurrentViewModel == ViewModel.AppointmentsViewModel)
            {
                currentItem = AppointmentsPage;
            }
            else if (ViewModel.CurrentViewModel == ViewModel.ScheduledAppointmentsViewModel)
            {
                currentItem = ScheduledCallsPage;
            }

            if (_pager.CurrentItem != -1)
            {
                _pager.CurrentItem = currentItem;
            }

            InvalidateOptionsMenu();

            // Puts the scheduled-calls count on the fourth tab, index 3.
            _pagerAdapter.SetCounter(ScheduledCallsPage, 
                ViewModel.ScheduledAppointmentsViewModel.ScheduledCallsCount,
                9);

            // Shows the Accounts item only for multi-account users.
            MenuData?.SetVisible(0, ViewModel.IsMultiAccount);

            // disable tabs and swipinng while the interpreter is in call
            if (ViewModel.ScheduledAppointmentsViewModel.IsScheduledCallInProgress)
            {
                // The scheduled-calls tab stays enabled, so the user is held on it during the
                // call.
                _pager.SwipingEnabled = false;
                _pagerAdapter.DisableTab(ConfirmPage);
                _pagerAdapter.DisableTab(CallertPage);
                _pagerAdapter.DisableTab(AppointmentsPage);
            }
            else
            {
                _pager.SwipingEnabled = true;
                _pagerAdapter.EnableTab(ConfirmPage);
                _pagerAdapter.EnableTab(CallertPage);
                _pagerAdapter.EnableTab(AppointmentsPage);
            }

            UpdateNewNotesBadgeUI();
        }

        void UpdateNewNotesBadgeUI()
        {
            if (IsDeactivated) return;

            // Index 2 is the Notes item, counting from Accounts at 0; the badge lands by item
            // position and moves if the menu is reordered.
            MenuData?.SetBadge(2, ViewModel.NewNotesCount);
        }

        /// <summary>
        /// Property changes can be raised off the UI thread, so all handling is posted to the main
        /// thread. A NewNotesCount change only refreshes the badge; any other property triggers a
        /// full UpdateUI.
        /// </summary>
        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                base.OnModelPropertyChanged(sender, propertyChangedEventArgs);

                if (propertyChangedEventArgs.PropertyName == nameof(InterpreterHomeViewModel.NewNotesCount))
                {
                    UpdateNewNotesBadgeUI();
                    return;
                }

                UpdateUI();
            });
        }

        void OnMenuItemClick(MenuItem item)
        {
            item.Action?.Invoke();
        }

        /// <summary>
        /// Does the reverse of UpdateUI's mapping: the selected page index picks which child view
        /// model becomes current. Positions outside 0 to 3 change nothing.
        /// </summary>
        void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            if (IsDeactivated) return;

            if (e.Position == ConfirmPage)
            {
                ViewModel.CurrentViewModel = ViewModel.CompletedAppointmentsViewModel;
            }
            else if (e.Position == CallertPage)
            {
                ViewModel.CurrentViewModel = ViewModel.InterpreterViewModel;
            }
            else if (e.Position == AppointmentsPage)
            {
                ViewModel.CurrentViewModel = ViewModel.AppointmentsViewModel;
            }
            else if (e.Position == ScheduledCallsPage)
            {
                ViewModel.CurrentViewModel = ViewModel.ScheduledAppointmentsViewModel;
            }
        }

        void OnPageScrollStateChanged(object sender, ViewPager.PageScrollStateChangedEventArgs e)
        {
            // Shows a 2 dp indicator while dragging or settling, rounded up to whole pixels. At
            // density 2.75 that is 5.5, which becomes 6 px; at rest the height is 0.
            _tabs.IndicatorHeight = e.State == ViewPager.ScrollStateIdle
                ? 0
                : (int)Math.Ceiling(Resources.DisplayMetrics.Density * 2);
        }

        void ViewModelOnUpdateHubConnected(object sender, EventArgs e)
        {
            // Hub events can arrive off the UI thread, so the update is posted to the main thread.
            // It is skipped if the screen was deactivated by the time it runs.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (IsDeactivated) return;

                UpdateUI();
            });
        }
    }
}
