/*
 * Settings screen for an interpreter. It covers editable first and last names, a read-only email,
 * an avatar, two switches that choose one device type (phone or app), a push-notification switch,
 * an online status badge, and save, send-logs and sign-out buttons. UpdateUIState fills every view
 * from the view model, and OnModelPropertyChanged refreshes only the views tied to the property
 * that changed. Switch handlers are attached only between OnStart and OnStop, after UpdateState
 * has run, so the initial switch states do not trigger saves. Names reach the view model on an IME
 * Done/Next action or when Save is pressed.
 */
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Lang;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Models.TranslatorApp;
using Plugin.Permissions.Abstractions;

namespace TORRINOR.Mobile.Android.Screens.Interpreter
{
    [Activity(
        ParentActivity = typeof(InterpreterHomeScreen),
        Theme = "@style/AppTheme.NorlaRo",
        LaunchMode = LaunchMode.SingleTask,
        ConfigurationChanges = ConfigChanges.Orientation)]
    public class InterpreterSettingsScreen
        : SettingsScreenBase<InterpreterSettingsViewModel>
    {
        private EditText _etFirstName;
        private EditText _etLastName;
        private EditText _etEmail;

        private SwitchCompat _swPhone;
        private SwitchCompat _swApplication;
        private SwitchCompat _swPushNotifications;

        private View _linePhone;

        private AppCompatImageView _ivAvatar;
        private View _btnTakePicture;

        private AppCompatButton _btnSave;
        private AppCompatButton _btnSendLogs;
        private AppCompatButton _btnSignOut;

        private ScrollView _scrollContent;

        private View _vCallerStatus;
        private AppCompatTextView _tvCallerStatus;
        
        protected override AppCompatImageView AvatarImageView => _ivAvatar;
        
        public override string Tag => nameof(InterpreterSettingsScreen);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.settings_interpreter_screen);

            AddToolbar(Resource.Id.toolbar, 0, 0, Resource.String.interpreter_menu_settings);

            _vCallerStatus = FindViewById<View>(Resource.Id.settings_v_caller_status);
            _tvCallerStatus = FindViewById<AppCompatTextView>(Resource.Id.settings_tv_caller_status);

            _ivAvatar = FindViewById<AppCompatImageView>(Resource.Id.settings_iv_avatar);
            // The avatar ring border is 5% of the avatar's layout width; a width of 200 gives a
            // border of 10.
            RingBorderWidth = 0.05f * _ivAvatar.LayoutParameters.Width;

            _btnTakePicture = FindViewById<FrameLayout>(Resource.Id.settings_btn_change_image);
            _btnTakePicture.Click += OnAvatarClick;

            _etFirstName = FindViewById<EditText>(Resource.Id.settings_et_first_name);
            _etFirstName.EditorAction += OnFirstNameEdit;

            _etLastName = FindViewById<EditText>(Resource.Id.settings_et_last_name);
            _etLastName.EditorAction += OnLastNameEdit;

            _etEmail = FindViewById<EditText>(Resource.Id.settings_et_email);
            // Email is shown but cannot be edited here.
            _etEmail.Enabled = false;

            _btnSave = FindViewById<AppCompatButton>(Resource.Id.settings_btn_save);
            _btnSave.Click += OnSaveClick;

            _btnSendLogs = FindViewById<AppCompatButton>(Resource.Id.settings_btn_send_logs);
            _btnSendLogs.Click += OnSendLogsClick;

            _btnSignOut = FindViewById<AppCompatButton>(Resource.Id.settings_btn_sign_out);
            _btnSignOut.Click += OnSignOutClick;

            _swPhone = FindViewById<SwitchCompat>(Resource.Id.interpreterSettings_switch_phone);
            _swApplication = FindViewById<SwitchCompat>(Resource.Id.interpreterSettings_switch_application);
            _swPushNotifications = FindViewById<SwitchCompat>(Resource.Id.interpreterSettings_switch_push_notifications);
            _linePhone = FindViewById(Resource.Id.interpreterSettings_ll_device_type_phone_wrapper);
            _scrollContent = FindViewById<ScrollView>(Resource.Id.interpreterSettings_sv_content);
            // Starts the settings content scrolled to the top.
            _scrollContent.FullScroll(FocusSearchDirection.Up);


            AddLoader(Resource.Id.settings_loader);

            // UpdateState also runs in OnStart, so the views are refreshed each time the screen
            // becomes visible again.
            UpdateState();
        }

        /// <summary>
        /// Back goes through CloseScreen rather than the default activity back handling.
        /// </summary>
        public override void OnBackPressed()
        {
            CloseScreen();
        }
        
        protected override void OnStart()
        {
            // Runs before the CheckedChange handlers are attached, so any Checked values assigned
            // during this refresh do not write back to the view model or save.
            UpdateState();
            base.OnStart();
            _swPhone.CheckedChange += OnPhoneCheckedChange;
            _swApplication.CheckedChange += OnApplicationCheckedChange;
            _swPushNotifications.CheckedChange += OnPushNotificationCheckedChange;
        }
        
        protected override void OnStop()
        {
            _swPhone.CheckedChange -= OnPhoneCheckedChange;
            _swApplication.CheckedChange -= OnApplicationCheckedChange;
            _swPushNotifications.CheckedChange -= OnPushNotificationCheckedChange;
            
            // Clears the avatar image paths each time the screen stops.
            ReplacedImagePath = null;
            LoadedImagePath = null;
            
            base.OnStop();
        }

        protected override void UpdateUIState()
        {
            _etFirstName.Text = ViewModel.FirstName;
            _etLastName.Text = ViewModel.LastName;
            _etEmail.Text = ViewModel.Email;
            _swPhone.Text = ViewModel.PhoneNumber;
            // The phone switch is checked only for Phone and the app switch only for WebClient.
            // Any other DeviceType leaves both unchecked.
            _swPhone.Checked = ViewModel.DeviceType == DeviceTypeEnum.Phone;
            // The phone switch and its wrapper are hidden only when PhoneNumber is null. An empty
            // string keeps them visible with empty text.
            _swPhone.Visibility = _linePhone.Visibility = ViewModel.PhoneNumber == null
                ? ViewStates.Gone
                : ViewStates.Visible;
            _swApplication.Checked = ViewModel.DeviceType == DeviceTypeEnum.WebClient;
            // The app switch is disabled when there is no usable phone number (null, empty or
            // whitespace), because unchecking it would select Phone.
            _swApplication.Enabled = !string.IsNullOrWhiteSpace(ViewModel.PhoneNumber);

            _swPushNotifications.Checked = ViewModel.PushNotifications;

            UpdateCallerStatusUI();
        }

        private void UpdateCallerStatusUI()
        {
            // Guards against a missing view model, since this is also called from property-change
            // notifications.
            if (ViewModel == null)
            {
                return;
            }

            _tvCallerStatus.Text = Resources.GetString(ViewModel.IsOnline
                ? Resource.String.interpreter_menu_status_online
                : Resource.String.interpreter_menu_status_offline);
            _vCallerStatus.SetBackgroundResource(ViewModel.IsOnline
                ? Resource.Drawable.circle_fill_with_pink_stroke
                : Resource.Drawable.circle_fill_with_gray_stroke);
        }

        protected override void OnModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            base.OnModelPropertyChanged(sender, propertyChangedEventArgs);

            // Property names not listed here are ignored. While the switch handlers are attached,
            // setting Checked to a new value raises CheckedChange, which writes the same value
            // back and calls the view model's save method.
            switch (propertyChangedEventArgs.PropertyName)
            {
                case nameof(InterpreterSettingsViewModel.FirstName):
                {
                    _etFirstName.Text = ViewModel.FirstName;
                    break;
                }
                case nameof(InterpreterSettingsViewModel.LastName):
                {
                    _etLastName.Text = ViewModel.LastName;
                    break;
                }
                case nameof(InterpreterSettingsViewModel.Email):
                {
                    _etEmail.Text = ViewModel.Email;
                    break;
                }
                case nameof(InterpreterSettingsViewModel.PhoneNumber):
                {
                    _swPhone.Text = ViewModel.PhoneNumber;
                    _swPhone.Visibility = _linePhone.Visibility = ViewModel.PhoneNumber == null
                        ? ViewStates.Gone
                        : ViewStates.Visible;
                    break;
                }
                case nameof(InterpreterSettingsViewModel.DeviceType):
                {
                    _swPhone.Checked = ViewModel.DeviceType == DeviceTypeEnum.Phone;
                    _swApplication.Checked = ViewModel.DeviceType == DeviceTypeEnum.WebClient;
                    break;
                }
                case nameof(InterpreterSettingsViewModel.PushNotifications):
                {
                    _swPushNotifications.Checked = ViewModel.PushNotifications;
                    break;
                }
                case nameof(InterpreterSettingsViewModel.IsOnline):
                {
                    UpdateCallerStatusUI();
                    break;
                }
            }
        }

        private void OnSignOutClick(object sender, System.EventArgs e)
        {
            // Clicks are ignored while IsDeactivated is true.
            if (IsDeactivated)
            {
                return;
            }
            
            ViewModel.SignOutWithConfirmation();
        }

        private void OnSendLogsClick(object sender, System.EventArgs e)
        {
            if (IsDeactivated)
            {
                return;
            }
            
            ViewModel.SendLogsWithConfirmation();
        }

        /// <summary>
        /// Copies both name fields even if no IME action was sent, so typed text is not lost, and
        /// then calls SaveSettings.
        /// </summary>
        private void OnSaveClick(object sender, System.EventArgs e)
        {
            ViewModel.FirstName = _etFirstName.Text;
            ViewModel.LastName = _etLastName.Text;

            SaveSettings();
        }

        private void OnLastNameEdit(object sender, TextView.EditorActionEventArgs eventArgs)
        {
            // Done or Next commits the typed last name. Any other editor action restores the field
            // from the view model and discards the edit. Handled stays false so the keyboard's
            // default behaviour, such as moving focus or closing, still happens.
            if (eventArgs.ActionId == ImeAction.Done
                || eventArgs.ActionId == ImeAction.Next)
            {
                ViewModel.LastName = _etLastName.Text;
            }
            else
            {
                _etLastName.Text = ViewModel.LastName;
            }

            eventArgs.Handled = false;
        }

        private void OnFirstNameEdit(object sender, TextView.EditorActionEventArgs eventArgs)
        {
            // Same commit-or-restore rule as the last name field, applied to the first name.
            if (eventArgs.ActionId == ImeAction.Done
                || eventArgs.ActionId == ImeAction.Next)
            {
                ViewModel.FirstName = _etFirstName.Text;
            }
            else
            {
                _etFirstName.Text = ViewModel.FirstName;
            }

            eventArgs.Handled = false;
        }

        /// <summary>
        /// The two switches are exclusive views of one DeviceType. Checking phone selects Phone and
        /// unchecking it selects WebClient; the app switch is the mirror image.
        /// </summary>
        private void OnPhoneCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            ViewModel.DeviceType = e.IsChecked ? DeviceTypeEnum.Phone : DeviceTypeEnum.WebClient;
            ViewModel.SaveDeviceTypeIfNeeded();
        }

        private void OnApplicationCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Mirror of the phone switch: checked selects WebClient, unchecked selects Phone.
            ViewModel.DeviceType = e.IsChecked ? DeviceTypeEnum.WebClient : DeviceTypeEnum.Phone;
            ViewModel.SaveDeviceTypeIfNeeded();
        }

        private void OnPushNotificationCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Writes the switch state into the view model and then asks it to save the setting.
            ViewModel.PushNotifications = e.IsChecked;
            ViewModel.SavePushNotificationsEnabledIfNeeded();
        }
    }
}
