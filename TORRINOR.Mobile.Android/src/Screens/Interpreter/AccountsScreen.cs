/*
 * Shows the interpreter's accounts in a list fragment and an online or offline caller status
 * badge, both fed from the view model. OnCreate, OnStart and OnResume all ask for a refresh, but a
 * flag lets only the first of them reload until OnPause clears it again. Each reload awaits
 * ViewModel.Load and then pushes the accounts and status into the views. Later model changes
 * repaint only the status badge when IsOnline changed, and otherwise repaint everything.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.TranslatorApp.Membership;
using System.ComponentModel;
using TORRINOR.Mobile.Android.Screens.Interpreter.Fragments;

namespace TORRINOR.Mobile.Android.Screens.Interpreter
{
    /// <summary>
    /// Screen for showing accounts and caller status
    /// </summary>
    [Activity(ParentActivity = typeof(InterpreterHomeScreen), Theme = "@style/AppTheme.NorlaRo", LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.Orientation)]
    public class AccountsScreen : CallStateScreenBase<AccountsViewModel>
    {
        private AccountsListFragment _accountsFragment;
        /// <summary>
        /// Set when a reload has been started and cleared in OnPause. After OnCreate has reloaded,
        /// the OnStart and OnResume that follow do nothing. After a pause and resume only OnResume
        /// reloads, and after a stop and restart OnStart reloads and OnResume skips.
        /// </summary>
        private bool _dataUpdated;
        private global::Android.Views.View _vCallerStatus;
        private AppCompatTextView _tvCallerStatus;

        public override string Tag => nameof(AccountsScreen);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.AccountsScreen);
            AddToolbar(Resource.Id.toolbar, 0, 0, Resource.String.txt_suggested_sessions);
            AddLoader(Resource.Id.root);

            _vCallerStatus = FindViewById<View>(Resource.Id.vCallerStatus);
            _tvCallerStatus = FindViewById<AppCompatTextView>(Resource.Id.tvCallerStatus);

            _accountsFragment = new AccountsListFragment();
            ShowFragment(Resource.Id.fragment_place, _accountsFragment);

            UpdateData();
        }

        public override bool OnSupportNavigateUp()
        {
            CloseScreen(Resource.Animation.slide_from_left, Resource.Animation.slide_out_right);
            return true;
        }

        public override void OnBackPressed()
        {
            CloseScreen(Resource.Animation.slide_from_left, Resource.Animation.slide_out_right);
        }

        protected override void OnStart()
        {
            UpdateData();
            base.OnStart();
        }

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

        void UpdateData()
        {
            if (_dataUpdated) return;

            _dataUpdated = true;
            ReloadData();
        }

        async void ReloadData()
        {
            // The activity can be deactivated before the load begins or while it is awaited, so
            // the check is made on both sides of the await before touching any views.
            if (IsDeactivated)
                return;

            await ViewModel.Load();

            if (IsDeactivated)
                return;

            // ReloadData itself is passed as a callback. The list and status are drawn only when
            // the check returns true.
            if (ValidationHelper.CheckOrShowError(null, ReloadData, false))
                UpdateUI();
        }

        void UpdateUI()
        {
            if (IsDeactivated)
                return;

            _accountsFragment.SetItems(ViewModel.Accounts);

            UpdateCallerStatusUI();
        }

        private void UpdateCallerStatusUI()
        {
            if (IsDeactivated)
                return;

            _tvCallerStatus.Text = Resources.GetString(ViewModel.IsOnline ? Resource.String.txt_status_online : Resource.String.txt_status_offline);
            _vCallerStatus.SetBackgroundResource(ViewModel.IsOnline ? Resource.Drawable.button_background_positive : Resource.Drawable.button_background_neutral);
        }

        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            base.OnModelPropertyChanged(sender, propertyChangedEventArgs);

            // A change to IsOnline affects only the badge, so the account list is not rebound for
            // it. Any other property name, including null or empty, falls through to a full
            // UpdateUI.
            if (propertyChangedEventArgs.PropertyName == nameof(ViewModel.IsOnline))
            {
                UpdateCallerStatusUI();
                return;
            }

            UpdateUI();
        }
    }
}
