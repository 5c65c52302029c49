/*
 * Starts a password reset for the entered email. Validation checks that Email is present. The user
 * then picks a server from a selection dialog, and the chosen server's URL is sent with the email
 * to the user service inside a UI-blocking process. A success dialog appears only when the
 * validation container is still empty after that call. PasswordReseted is raised whether or not it
 * succeeded.
 */
using TORRINOR.Mobile.Common.Constants;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.UIController.Models
{
    public class PasswordRecoveryViewModel : NorlaroViewModelBase
    {
        private const string _okDialogId = "PasswordRecoveryDilogId";
        private readonly IUserService _userService;

        [Required(ErrorMessage = "Email is required.")]
        public string Email { get; set; }
        /// <summary>
        /// Resolved from the container on every read, not cached.
        /// </summary>
        public int BrandingSkinId => IoCHelper.Resolve<IAppInfoService>().Instance.SkinId;

        public event EventHandler PasswordReseted;

        private void OnPasswordReseted() => PasswordReseted?.Invoke(this, EventArgs.Empty);

        public PasswordRecoveryViewModel(IValidationContainer validationContainer, IUserService userService, IDialogStorage dialogs, IProcessStorage processStorage, IUserServiceAuthController userServiceAuthController) : base(validationContainer, dialogs, userService, processStorage, userServiceAuthController)
        {
            _userService = userService;
        }

        public void RecoverPassword()
        {
            if (!Validate())
                return;

            var servers = IoCHelper.Resolve<IAppInfoService>().GetServersToWorkWith();
            // Each server appears by its title; choosing one runs ProcessRecoverPassword with that
            // server's URL. Nothing is sent until a choice is made.
            SelectionDialogModel.GetOrCreate("Password Reset", "Select a server to reset password", servers.Select(x => (x.Url, x.Title)).ToArray())
                .Show(servers.Select(x => (x.Url, new Action(() => { ProcessRecoverPassword(x.Url); }))).ToArray());
        }

        private async void ProcessRecoverPassword(string serverUrl)
        {
            // Runs as a UI-blocking process keyed by this method's full name.
            await StartUIBlockingProcessIfNeeded(RuntimeInfoHelper.CallerMethodFullName(this), async () =>
            {
                // Clearing first means an empty container afterwards reflects only this request,
                // not earlier validation.
                ValidationContainer.Clear();
                await _userService.RecoverPassword(serverUrl, Email);

                if (ValidationContainer.IsEmpty)
                {
                    OkDialogModel
                        .GetOrCreate(_okDialogId)
                        .Show("Success", "Email was sent. Please follow the link in the email to reset your password", null);
                }

                // Raised after the request even when the container holds errors, so listeners
                // cannot treat it as proof of success.
                OnPasswordReseted();
            });
        }
    }
}
