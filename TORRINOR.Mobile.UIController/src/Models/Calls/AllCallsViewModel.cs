/*
 * Loads the user's call list into Calls and can place a new call, or load its pre-call form, from
 * a listed call's settings. Load runs only when the user is signed in and has internet access. A
 * Loading flag checked under a lock makes overlapping loads return at once, and the list is
 * replaced under a second lock. Both locks are static, so they are shared by every instance while
 * Calls and Loading belong to each one. A completed call triggers a reload through CallCompleted,
 * which is subscribed in the constructor and removed in Destroy.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Calls;
using TORRINOR.Mobile.Domain.Models.QuickDial;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.ClientApp;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.Calls
{
    public class AllCallsViewModel : CallStateViewModelBase
    {
        /// <summary>
        /// Static, so list resets are serialized across all instances even though each one has its
        /// own Calls.
        /// </summary>
        private static readonly object _dataLock = new object();
        private static readonly object _loadingLock = new object();
        private readonly ICallService _callService;
        private readonly IDateTimeProvider _dateTimeProvider;
        /// <summary>
        /// Same instance as the one given to the base constructor; kept here because the base field
        /// is private.
        /// </summary>
        private readonly IAppCallStateManager _appCallStateManager;
        private readonly ICultureInfoProvider _cultureInfoProvider;
        private readonly ICustomFormManager _customFormManager;
        private readonly IMembershipService _membershipService;

        /// <summary>
        /// Raises no property change; set under _loadingLock and reset in finally.
        /// </summary>
        public bool Loading { get; private set; }

        public NotifiableList<CallModel> Calls { get; } = new NotifiableList<CallModel>();
        public AllCallsViewModel(ICallFlowService callFlowService, IValidationContainer validationContainer, IDialogStorage dialogs, IUserService userService,
            IUpdatesService updatesService, IProcessStorage processStorage, IAppCallStateManager appCallStateManager, IConnectionController connectionController,
            IUserServiceAuthController userServiceAuthController, ICallService callService, IDateTimeProvider dateTimeProvider,
            ICultureInfoProvider cultureInfoProvider, ICustomFormManager customFormManager,
            IMembershipService membershipService) : base(callFlowService, validationContainer, dialogs,
            userService, updatesService, processStorage, appCallStateManager, connectionController, userServiceAuthController)
        {
            _callService = callService;
            _dateTimeProvider = dateTimeProvider;
            _appCallStateManager = appCallStateManager;
            _cultureInfoProvider = cultureInfoProvider;
            _customFormManager = customFormManager;
            _membershipService = membershipService;

            _appCallStateManager.CallCompleted += AppCallStateManagerOnCallCompleted;
        }

        public override async Task Load()
        {
            await base.Load();

            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            // Check and set happen under one lock, so of two overlapping loads only one fetches;
            // the other returns without waiting.
            lock (_loadingLock)
            {
                if (Loading)
                {
                    return;
                }

                Loading = true;
            }

            try
            {
                ValidationContainer.Clear();

                var calls = await _callService.GetCalls();

                // A null result leaves the current list as it was; an empty result clears it.
                if (calls != null)
                {
                    lock (_dataLock)
                    {
                        // Every call is wrapped in a new CallModel, so models from the previous
                        // load are not reused.
                        Calls.Reset(calls.Select(x => new CallModel(x, _dateTimeProvider, _cultureInfoProvider)));
                    }
                }
            }
            finally
            {
                // Runs after success, a null result or an exception, so a failed fetch does not
                // block later loads.
                Loading = false;
            }

        }

        public async Task<PrecallFormViewModel> LoadPrecallForm(CallModel call)
        {
            // Falls back to 0 when there is no default membership, whereas MakeCall passes null in
            // that case.
            var membershipCompanyAccountId = _membershipService.GetDefaultMembership()?.CompanyAccountId??0;
            // The audio flag is the opposite of IsVideo, so a video call asks for a video-only
            // form and an audio call for an audio-only one.
            var res = await _customFormManager.LoadPrecallForm(!call.IsVideo, call.IsVideo, null, null, call.LanguageFrom,
                call.LanguageTo, call.ServiceType, GenderToCallEnum.NoPreference, membershipCompanyAccountId);
            return res;
        }

        public async Task<bool> MakeCall(CallModel call)
        {
            // Only a client call state manager can place calls; with any other manager this
            // returns false without trying.
            if (_appCallStateManager is IClientCallStateManager clientCallStateManager)
            {
                var membershipCompanyAccountId = _membershipService.GetDefaultMembership()?.CompanyAccountId;
                return await clientCallStateManager.MakeCall(new CallConnectionParametersModel
                {
                    ServiceTypeId = call.ServiceType.Id,
                    LanguageFromId = call.LanguageFrom.Id,
                    LanguageToId = call.LanguageTo.Id,
                    GenderToCall = GenderToCallEnum.NoPreference,
                    IsVideo = call.IsVideo,
                    ClientCompanyAccountId = membershipCompanyAccountId
                });
            }

            return false;
        }
    
        public override void Destroy()
        {
            _appCallStateManager.CallCompleted -= AppCallStateManagerOnCallCompleted;

            base.Destroy();
        }

        /// <summary>
        /// Goes through Load, so the reload is skipped when signed out, offline or already loading.
        /// </summary>
        private async void AppCallStateManagerOnCallCompleted(object sender, EventArgs e)
        {
            await Load();
        }
    }
}
