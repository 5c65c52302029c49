/*
 * Shows a client's quick dials grouped by the company accounts they belong to, and places calls
 * from them. Load reads memberships, updates the quick-dial service, builds Dials for those
 * accounts and, if none is selected yet, picks the first account that has dials.
 * SelectedMembershipsWithQuickDials and DialsOfSelectedCompanyAccount then filter by that
 * selection. A per-instance flag under a lock makes overlapping loads return at once, and
 * LoadFromServer clears the service before loading. A call is placed either through a dialog that
 * calls back into TryMakeCall or by calling TryMakeCall directly; sign-out resets the selection
 * and empties Dials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Domain.Api.Models.Account;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Membership;
using TORRINOR.Mobile.Domain.Models.QuickDial;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.ClientApp.CallSettings
{
    public class QuickDialModeViewModel : NorlaroViewModelBase
    {
        private readonly IQuickDialService _quickDialService;

        private readonly IClientCallStateManager _clientCallStateManager;

        private readonly ICustomFormManager _customFormManager;
        private readonly IUpdatesService _updatesService;
        private readonly IMembershipService _membershipService;

        /// <summary>
        /// Per instance, so separate instances of this view model can load at the same time.
        /// </summary>
        private readonly object _loadingLock = new object();

        /// <summary>
        /// Starts true, so it reports dials until a completed Load finds none.
        /// </summary>
        private bool _hasQuickDials = true;

        private bool _loading;

        /// <summary>
        /// 0 stands for no selection, which Load replaces with the first account that has dials.
        /// </summary>
        private int _selectedCompanyAccountId;

        private IList<MembershipModel> _memberships = new List<MembershipModel>();
        private IList<QuickDialItemModel> _dials = new List<QuickDialItemModel>();

        public ClientHomeViewModel ClientHomeViewModel { get; private set; }

        public bool HasQuickDials
        {
            get => _hasQuickDials;
            private set
            {
                if (_hasQuickDials == value)
                {
                    return;
                }

                _hasQuickDials = value;
                OnPropertyChanged();
            }
        }

        public IList<QuickDialItemModel> Dials
        {
            get => _dials;
            set
            {
                // Reference comparison: assigning a new list always notifies, while changing the
                // current list in place raises nothing.
                if (_dials == value)
                {
                    return;
                }
                _dials = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Recomputed on every read and never notifies by itself; Load notifies it after replacing
        /// Dials. Example: memberships for accounts 5 and 7 with dials only on 7 give a list
        /// holding just account 7.
        /// </summary>
        public IList<MembershipModel> MembershipsWithQuickDials => _memberships?
            .Where(m => Dials.Any(d => d.CompanyAccountId == m.CompanyAccountId)).ToList();

        public QuickDialModeViewModel(ClientHomeViewModel clientHomeViewModel, IQuickDialService quickDialService,
            IValidationContainer validationContainer, IDialogStorage dialogs, IUserService userService, IProcessStorage processStorage,
            IClientCallStateManager clientCallStateManager, 
            ICustomFormManager customFormManager, IUserServiceAuthController userServiceAuthController, IUpdatesService updatesService, 
            IMembershipService membershipService) 
            : base(validationContainer, dialogs, userService, processStorage, userServiceAuthController)
        {
            _quickDialService = quickDialService;
            _clientCallStateManager = clientCallStateManager;
            _customFormManager = customFormManager;
            _updatesService = updatesService;
            _membershipService = membershipService;
            ClientHomeViewModel = clientHomeViewModel;
        }

        public override async Task Load()
        {
            await base.Load();
            // Unlike the call list, this also needs the updates service to be connected.
            if (!UserService.IsAuthenticated || !IsNetworkConnected || !_updatesService.IsConnected)
            {
                return;
            }

            lock (_loadingLock)
            {
                if (_loading)
                {
                    return;
                }

                _loading = true;
            }

            try
            {
                ValidationContainer.Clear();

                _memberships = _membershipService.GetMemberships();

                await _quickDialService.Update();
                // Settings are requested only for the ids of the memberships just read, and each
                // item is built with the current user's native language.
                Dials =  _quickDialService.GetSettingsFor(
                    _memberships.Select(m => m.CompanyAccountId).ToArray())
                    .Select(x => new QuickDialItemModel(x, UserService.CurrentUser.NativeLanguage)).ToList();

                // An earlier selection survives reloads even when its account has lost its dials;
                // DialsOfSelectedCompanyAccount then returns an empty list.
                if (_selectedCompanyAccountId == 0)
                {
                    // Example: dials on accounts 7 and 9, in membership order, select 7; with no
                    // dials at all the selection stays 0.
                    _selectedCompanyAccountId = MembershipsWithQuickDials?.Select(m => m.CompanyAccountId).FirstOrDefault()??0;
                }
                OnPropertyChanged(nameof(MembershipsWithQuickDials));

                // Counts the dials of every account, not only the selected one.
                HasQuickDials = Dials.Count > 0;
            }
            finally
            {
                // Also reset when an await above throws, so later Loads can run again.
                _loading = false;
            }
        }

        public async Task LoadFromServer()
        {
            // If Load then returns early (signed out, offline, updates hub down or already
            // loading), the service stays cleared while Dials keeps its old items.
            _quickDialService.Clear();
            await Load();
        }

        public async Task<PrecallFormViewModel> LoadPrecallForm(QuickDialItemModel quickDialModel)
        {
            var res = await _customFormManager.LoadPrecallForm(quickDialModel.Info.AudioAllowed,
                quickDialModel.Info.VideoAllowed, null, null,
                quickDialModel.Info.Language1,
                quickDialModel.Info.Language2, quickDialModel.Info.ServiceType,
                GenderToCallEnum.NoPreference,
                quickDialModel.CompanyAccountId);
            return res;
        }

        public void TryMakeCall(QuickDialItemModel quickDialModel)
        {
            // The callback awaits the overload below and discards its success result.
            QuickDialDialogModel.GetOrCreate().Show(quickDialModel.Info, async (quickDialInfo, genderToCall, isVideo) =>
            {
                await TryMakeCall(quickDialInfo, genderToCall, isVideo);
            });
        }

        public async Task<bool> TryMakeCall(QuickDialInfoModel quickDialInfo, GenderToCallEnum genderToCall, bool isVideo)
        {
            // A missing service type is sent as id 0.
            var success = await _clientCallStateManager.MakeCall(new CallConnectionParametersModel
            {
                ServiceTypeId = quickDialInfo.ServiceType?.Id ?? 0,
                LanguageFromId = quickDialInfo.Language1.Id,
                LanguageToId = quickDialInfo.Language2.Id,
                GenderToCall = genderToCall,
                IsVideo = isVideo,
                ClientCompanyAccountId = quickDialInfo.CompanyAccountId
            });
            // Runs after every attempt, whether or not the call succeeded.
            ValidationHelper.CheckOrShowError();
            return success;
        }

        public void SelectCompanyAccount(int id)
        {
            // Accepts any id without checking memberships; an id with no match makes
            // SelectedMembershipsWithQuickDials return null and DialsOfSelectedCompanyAccount an
            // empty list.
            _selectedCompanyAccountId = id;
        }

        public MembershipModel SelectedMembershipsWithQuickDials()
        {
            return MembershipsWithQuickDials
                ?.FirstOrDefault(m => m.CompanyAccountId == _selectedCompanyAccountId);
        }

        public IList<QuickDialItemModel> DialsOfSelectedCompanyAccount()
        {
            return Dials.Where(d => d.CompanyAccountId == _selectedCompanyAccountId).ToList();
        }

        public override void Destroy()
        {
            ClientHomeViewModel = null;
            base.Destroy();
        }

        protected override void UserServiceAuthControllerOnUserSignOut(object sender, EventArgs e)
        {
            base.UserServiceAuthControllerOnUserSignOut(sender, e);
            // Base posts UserSignedOut first, so its subscribers run before the selection and
            // dials are cleared.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _selectedCompanyAccountId = 0;
                // Cleared in place, so the Dials setter raises nothing, and HasQuickDials keeps
                // its value until the next Load.
                Dials.Clear();
            });
        }
    }
}
