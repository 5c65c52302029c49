/*
 * Lists the accounts the interpreter belongs to, under a fixed information text. Load runs the
 * base load first. Then, only when the user is authenticated and online, it fetches the accounts
 * in a UI-free process and refills the list with one AccountItemModel per returned account.
 */
using TORRINOR.Mobile.Domain.Api.Models.Membership;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;
using System.Linq;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.UIController.Models.TranslatorApp.Membership
{
    public class AccountsViewModel : CallStateViewModelBase
    {
        private readonly IAccountService _accountService;

        public string InformationText => "You are registered as a multi-account interpreter in the accounts below. To modify call accessibility per account, please visit app.norlaro.com";
        /// <summary>
        /// Getter-only, so the list instance the view binds to never changes; Load refills it in
        /// place.
        /// </summary>
        public NotifiableList<AccountItemModel> Accounts { get; } = new NotifiableList<AccountItemModel>();

        public AccountsViewModel(
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IProcessStorage processStorage,
            IUserService userService,
            IAccountService accountService,
            IInterpreterCallService interpreterCallService,
            IUpdatesService updatesService,
            IAppCallStateManager appCallStateManager,
            IConnectionController connectionController,
            IUserServiceAuthController userServiceAuthController)
            : base(interpreterCallService, validationContainer, dialogs, userService, updatesService, processStorage, appCallStateManager, connectionController, userServiceAuthController)
        {
            _accountService = accountService;
        }

        public override async Task Load()
        {
            await base.Load();

            // base.Load still runs offline or signed out; only the account fetch is skipped.
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            // Uses the UI-free process variant, keyed by the name "AccountsViewModel.Load".
            await StartUIFreeProcessIfNeeded(
                nameof(AccountsViewModel) + "." + nameof(Load),
                async () =>
                {
                    ValidationContainer.Clear();

                    var response = await _accountService.GetAccounts();

                    // A null response or null account list leaves the current items as they are.
                    if (response != null && response.Accounts != null)
                    {
                        Accounts.Reset(response.Accounts.Select(x => new AccountItemModel(x)));
                    }
                });
        }
    }
}
