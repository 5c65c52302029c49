using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.UIController.Models.Base
{
    /// <summary>
    /// Settings view model.
    /// </summary>
    public abstract class SettingsViewModelBase : CallStateViewModelBase
    {
        /// <summary>
        /// Sign out confirmation dialog id.
        /// </summary>
        private const string SignOutWithConfirmationDialogId = nameof(SignOutWithConfirmationDialogId);

        /// <summary>
        /// Send logs confirmation dialog id.
        /// </summary>
        private const string SendLogsWithConfirmationDialogId = nameof(SendLogsWithConfirmationDialogId);

        /// <summary>
        /// Log service.
        /// </summary>
        private readonly ILogService _logService;

        /// <summary>
        /// First name.
        /// </summary>
        protected string _firstName;

        /// <summary>
        /// Last name.
        /// </summary>
        protected string _lastName;

        /// <summary>
        /// Email.
        /// </summary>
        protected string _email;

        /// <summary>
        /// First name.
        /// </summary>
        [Required(ErrorMessage = "First Name is required.")]
        public string FirstName
        {
            get
            {
                return _firstName;
            }

            set
            {
                // The equality check keeps a binding that writes back the same value from raising
                // another change notification.
                if (_firstName != value)
                {
                    _firstName = value;
                    OnPropertyChanged(nameof(FirstName));
                }
            }
        }

        /// <summary>
        /// Last name.
        /// </summary>
        [Required(ErrorMessage = "Last Name is required.")]
        public string LastName
        {
            get
            {
                return _lastName;
            }

            set
            {
                if (_lastName != value)
                {
                    _lastName = value;
                    OnPropertyChanged(nameof(LastName));
                }
            }
        }

        /// <summary>
        /// Email.
        /// </summary>
        [Required(ErrorMessage = "Email is required.")]
        public string Email
        {
            get
            {
                return _email;
            }

            set
            {
                if (_email != value)
                {
                    _email = value;
                    OnPropertyChanged(nameof(Email));
                }
            }
        }

        /// <summary>
        /// Profile image.
        /// </summary>
        public string PicturePath { get; set; }

        /// <summary>
        /// User profile image url.
        /// </summary>
        public string ImageUrl { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="callFlowService">Call flow service.</param>
        /// <param name="validationContainer">Validation container.</param>
        /// <param name="dialogs">Dialog collection.</param>
        /// <param name="userService">User service.</param>
        /// <param name="updatesService">Update service.</param>
        /// <param name="processStorage">Process storage.</param>
        /// <param name="appCallStateManager">App call state controller.</param>
        /// <param name="connectionController">Connection controller.</param>
        /// <param name="logService">Log service.</param>
        /// <param name="userServiceAuthController">User service auth controller.</param>
        protected SettingsViewModelBase(
            ICallFlowService callFlowService,
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IUpdatesService updatesService,
            IProcessStorage processStorage,
            IAppCallStateManager appCallStateManager,
            IConnectionController connectionController,
            ILogService logService,
            IUserServiceAuthController userServiceAuthController) : base(callFlowService, validationContainer, dialogs, userService, updatesService, processStorage, appCallStateManager, connectionController, userServiceAuthController)
        {
            _logService = logService;
        }

        /// <summary>
        /// Save account info.
        /// </summary>
        /// <returns>Save account info process.</returns>
        public virtual Task SaveAccountInfo()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Method to sign out.
        /// </summary>
        /// <returns>Sign out process.</returns>
        public virtual async Task SignOut()
        {
            // Sign-out is skipped silently when there is no session or no network; no error is
            // added to the validation container.
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            // The caller method name keys the blocking process, so a second tap while sign-out
            // runs can be folded into the one already started.
            await StartUIBlockingProcessIfNeeded(RuntimeInfoHelper.CallerMethodFullName(this), async () =>
            {
                // Errors are cleared first so that errors left after the call come only from this
                // sign-out.
                ValidationContainer.Clear();

                await UserService.SignOut();
            });
        }

        /// <summary>
        /// Method to send the application logs.
        /// </summary>
        /// <returns>Save log id.</returns>
        public async Task<int?> SendLogs()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return null;
            }

            // Stays null when the process does not run the body or the service returns no id, and
            // that null is passed back to the caller.
            int? savedLogId = null;

            await StartUIBlockingProcessIfNeeded(RuntimeInfoHelper.CallerMethodFullName(this), async () =>
            {
                ValidationContainer.Clear();

                savedLogId = await _logService.SendLogs();
            });

            return savedLogId;
        }

        /// <summary>
        /// Method to sign out with confirmation dialog.
        /// </summary>
        public void SignOutWithConfirmation()
        {
            // The same guard as in SignOut, checked here too so no dialog is shown when confirming
            // could do nothing.
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            ConfirmationDialogModel.Create(SignOutWithConfirmationDialogId).Show("Sign Out", "Are you sure you want to sign out?", async () =>
            {
                await SignOut();

                // Runs after SignOut finishes, so it reports errors recorded by that call, not by
                // an earlier one.
                ValidationHelper.CheckOrShowError();
            }, confirmLabel: "Sign Out");
        }

        /// <summary>
        /// Method to send the application logs with confirmation dialog.
        /// </summary>
        public void SendLogsWithConfirmation()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            ConfirmationDialogModel.Create(SendLogsWithConfirmationDialogId).Show("Send Application Logs", "Are you sure you want to send application logs?", async () =>
            {
                int? savedLogId = await SendLogs();

                // The success dialog shows only when no error was recorded; a null id would then
                // print as an empty value after the colon.
                if (ValidationHelper.CheckOrShowError())
                {
                    // GetOrCreate under the same id as the confirmation dialog reuses one dialog
                    // entry rather than creating a new one on each send.
                    OkDialogModel.GetOrCreate(SendLogsWithConfirmationDialogId).Show("Success", $"Your logs Id: {savedLogId}");
                }
            }, confirmLabel: "Send");
        }
    }
}
