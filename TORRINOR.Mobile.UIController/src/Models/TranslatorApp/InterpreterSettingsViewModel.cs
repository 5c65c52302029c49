/*
 * Shows and edits the interpreter's profile settings: name, email, picture, device type,
 * push-notification flag and phone number. Load fetches the profile in a UI-blocking process and
 * copies it into the bound properties through UpdateModel. UpdateModel also runs on the main
 * thread whenever the updates service reports a profile change, and Destroy removes that
 * subscription. SaveAccountInfo validates and saves the whole profile, while the two SaveXIfNeeded
 * methods send one setting only when it differs from the current user's value, then read the
 * stored value back. Every save clears the validation container first and updates the model only
 * if the container is still empty afterwards.
 */
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Account;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.TranslatorApp
{
    public class InterpreterSettingsViewModel : SettingsViewModelBase
    {
        /// <summary>
        /// Backs a non-nullable property; a user without a stored device type is shown as Both.
        /// </summary>
        private DeviceTypeEnum _deviceType;
        private bool _pushNotifications;
        private string _phoneNumber;
        public DeviceTypeEnum DeviceType { get => _deviceType; set { if (_deviceType == value) { return; } _deviceType = value; OnPropertyChanged(); } }
        public bool PushNotifications { get => _pushNotifications; set { if (_pushNotifications == value) { return; } _pushNotifications = value; OnPropertyChanged(); } }
        public string PhoneNumber { get => _phoneNumber; set { if (_phoneNumber == value) { return; } _phoneNumber = value; OnPropertyChanged(); } }

        public InterpreterSettingsViewModel(
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            ILogService logService,
            IInterpreterCallService interpreterCallService,
            IUpdatesService updatesService,
            IProcessStorage processStorage,
            IAppCallStateManager appCallStateManager,
            IConnectionController connectionController,
            IUserServiceAuthController userServiceAuthController)
            : base(interpreterCallService, validationContainer, dialogs, userService, updatesService, processStorage, appCallStateManager, connectionController, logService, userServiceAuthController)
        {
            // The subscription lasts as long as the view model. Destroy must run to remove it,
            // otherwise the updates service keeps a reference to this instance.
            UpdatesService.ProfileUpdated += UpdatesSignalRServiceOnProfileChanged;
        }

        public override async Task Load()
        {
            await base.Load();

            // base.Load still runs when offline; only the profile fetch is skipped.
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            await StartUIBlockingProcessIfNeeded(
                nameof(InterpreterSettingsViewModel) + "." + nameof(Load),
                async () =>
                {
                    ValidationContainer.Clear();

                    // Success is judged by the container staying empty, not by the returned user;
                    // UpdateModel also ignores a null user.
                    var user = await UserService.GetProfile();

                    if (ValidationContainer.IsEmpty)
                    {
                        UpdateModel(user);
                    }
                });
        }

        public override void Destroy()
        {
            UpdatesService.ProfileUpdated -= UpdatesSignalRServiceOnProfileChanged;

            base.Destroy();
        }

        public override async Task SaveAccountInfo()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            // When Validate fails, nothing is sent and no process starts.
            if (Validate())
            {
                await StartUIBlockingProcessIfNeeded(
                    RuntimeInfoHelper.CallerMethodFullName(this, nameof(SaveAccountInfo)),
                    async () =>
                    {
                        ValidationContainer.Clear();

                        await UserService.SaveInterpreterProfile(
                            PicturePath,
                            FirstName,
                            LastName,
                            DeviceType,
                            PushNotifications);

                        if (ValidationContainer.IsEmpty)
                        {
                            // Clearing the picture path after a successful save stops the next
                            // save from sending the same picture again.
                            PicturePath = null;

                            // Refreshes from CurrentUser rather than from the values just sent, so
                            // the screen shows what the service now holds.
                            UpdateModel(UserService.CurrentUser);
                        }
                    });
            }
        }

        public async void SaveDeviceTypeIfNeeded()
        {
            // Compares against the cached current user, and equal values mean no request. A null
            // stored type never equals the non-nullable DeviceType, so the first save always goes
            // out.
            if (UserService.CurrentUser.InterpreterDeviceType == DeviceType)
            {
                return;
            }

            await StartUIBlockingProcessIfNeeded(
                RuntimeInfoHelper.CallerMethodFullName(this, nameof(SaveDeviceTypeIfNeeded)),
                async () =>
                {
                    ValidationContainer.Clear();

                    await UserService.SaveDeviceType(DeviceType);
                    if (ValidationContainer.IsEmpty && UserService.IsAuthenticated)
                    {
                        // Resets the picker from the stored value, falling back to Both when it is
                        // null.
                        DeviceType = UserService.CurrentUser.InterpreterDeviceType ?? DeviceTypeEnum.Both;
                    }
                });
        }

        public async void SavePushNotificationsEnabledIfNeeded()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            // A null stored flag differs from both true and false, so a request is sent.
            if (UserService.CurrentUser.PushNotificationsEnabled == PushNotifications)
            {
                return;
            }

            await StartUIBlockingProcessIfNeeded(
                RuntimeInfoHelper.CallerMethodFullName(this, nameof(SavePushNotificationsEnabledIfNeeded)),
                async () =>
                {
                    ValidationContainer.Clear();

                    await UserService.SetPushNotificationsEnabled(PushNotifications);
                    if (ValidationContainer.IsEmpty)
                    {
                        // Reads the stored flag back, treating null as enabled.
                        PushNotifications = UserService.CurrentUser.PushNotificationsEnabled ?? true;
                    }
                });
        }

        /// <summary>
        /// A null user leaves every property unchanged. A missing device type maps to Both and a
        /// missing push flag to true, so a profile with neither set shows Both with notifications
        /// on.
        /// </summary>
        private void UpdateModel(User user)
        {
            if (user == null)
            {
                return;
            }

            FirstName = user.FirstName;
            LastName = user.LastName;
            Email = user.Email;
            ImageUrl = user.ImageUrl;
            DeviceType = user.InterpreterDeviceType ?? DeviceTypeEnum.Both;
            PushNotifications = user.PushNotificationsEnabled ?? true;
            PhoneNumber = user.PhoneNumber;
        }

        /// <summary>
        /// The event payload is ignored; the model is rebuilt from UserService.CurrentUser on the
        /// main thread, because bound properties change.
        /// </summary>
        private void UpdatesSignalRServiceOnProfileChanged(object sender, ProfileModel e)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                UpdateModel(UserService.CurrentUser);
            });
        }
    }
}
