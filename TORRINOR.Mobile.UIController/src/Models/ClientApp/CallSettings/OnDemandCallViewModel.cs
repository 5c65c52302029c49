/*
 * Collects the settings for an on-demand interpreter call (service type, native and target
 * language, preferred gender, audio or video) and either starts the call through the call state
 * manager or loads a precall form for it. Load fetches the memberships, starts a redial lookup
 * without awaiting it, and then reconciles the selections against dictionaries filtered by the
 * default membership's company account and the communication type. A one-second timer counts the
 * redial offer down through RedialProgress and clears RedialInfo when its Timeout is reached.
 * Profile updates, sign-in and sign-out re-run the selection refresh on the main thread, and
 * completed calls fetch fresh redial info; Destroy unsubscribes and disposes the timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Membership;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Validation;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.Common;
using TORRINOR.Mobile.UIController.Helpers;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.ClientApp.CallSettings
{
    public class OnDemandCallViewModel : NorlaroViewModelBase
    {
        /// <summary>
        /// Guards only the check-and-set of _loading, so overlapping Load calls skip the body
        /// instead of running it twice.
        /// </summary>
        private readonly object _loadingLock = new object();
        private readonly IDictionaryService _dictionaryService;
        [Required(ErrorMessage = "Language is required.")]
        public LanguageSelectionListItemModel Language
        {
            get { return _language; }
            set
            {
                if (_language == value)
                {
                    return;
                }
                _language = value;
                // Records the choice through UserService as the last selected target language;
                // clearing the property passes null here as well.
                UserService.SetLastSelectedLanguageTo(value?.Language);
                OnPropertyChanged();
            }
        }
        [Required(ErrorMessage = "Native Language is required.")]
        public LanguageSelectionListItemModel NativeLanguage
        {
            get { return _nativeLanguage; }
            set
            {
                if (_nativeLanguage == value)
                {
                    return;
                }
                _nativeLanguage = value;
                OnPropertyChanged();
            }
        }

        [Required(ErrorMessage = "Service Type is required.")]
        public ServiceTypeSelectionListItemModel ServiceType
        {
            get { return _serviceType; }
            set
            {
                if (_serviceType == value)
                {
                    return;
                }
                _serviceType = value;
                OnPropertyChanged();
            }
        }

        [Required(ErrorMessage = "Gender is required.")]
        public GenderToCallSelectionListItemModel GenderToCall
        {
            get { return _genderToCall; }
            set
            {
                if (_genderToCall == value)
                {
                    return;
                }
                _genderToCall = value;
                OnPropertyChanged();
            }
        }

        public bool IsVideo
        {
            get { return _isVideo; }
            set
            {
                if (_isVideo == value)
                {
                    return;
                }
                _isVideo = value;
                // Refreshes after persisting, because GetLanguages filters by audio or video and
                // the current language choices may not be offered for the new type.
                UserService.SetLastSelectedOnDemandCommunicationType(value ? CommunicationTypeEnum.Video : CommunicationTypeEnum.Audio);
                OnPropertyChanged();
                RefreshSelections();
            }
        }
        public string RedialName
        {
            get { return RedialInfo?.InterpreterInfo?.RequiredName; }
        }
        public string RedialLanguages
        {
            // Yields "From > To" from the redial languages, or an empty string when there is no
            // interpreter info.
            get { return RedialInfo?.InterpreterInfo != null ? $"{RedialInfo.LanguageFrom} > {RedialInfo.LanguageTo}" : string.Empty; }
        }
        public string RedialImageUrl
        {
            get { return RedialInfo?.InterpreterInfo?.ImageUrl; }
        }
        public float RedialProgress
        {
            // Fraction of the redial window still left, falling from 1 to 0; with Timeout 30 and
            // TimePassed 12 it is 1 - 12/30 = 0.6. A Timeout of zero or an elapsed window gives 0,
            // which also keeps the division from running on a zero Timeout.
            get { return RedialInfo != null && RedialInfo.Timeout != default ? (RedialInfo.TimePassed < RedialInfo.Timeout ? (1.0f - ((float)RedialInfo.TimePassed / RedialInfo.Timeout)) : 0.0f) : 0.0f ; }
        }

        private bool _loading;
        /// <summary>
        /// Ticks every 1000 ms; it stays disabled until SetupRedialInfoAsync has redial info to
        /// count down.
        /// </summary>
        private Timer _redialTimer = new Timer(RedialTimerInterval);
        public RedialInfoModel RedialInfo
        {
            get { return _redialInfo; }
            private set { if (_redialInfo != value) { _redialInfo = value; OnPropertyChanged(); } }
        }

        public IList<MembershipModel> Memberships
        {
            get { return _memberships;}
            private set
            {
                if (_memberships == value)
                {
                    return;
                }
                _memberships = value;
                OnPropertyChanged();
            }
        }
        public MembershipModel DefaultMembership
        {
            // Null when no membership is flagged IsDefault, which makes GetLanguages and
            // GetServiceTypes return the unfiltered dictionaries and makes the call methods return
            // null or false.
            get { return _memberships.FirstOrDefault(m => m.IsDefault); }
            set
            {
                // The new default must be an instance already in the list; otherwise
                // InvalidOperationException is thrown and no flag is changed.
                if (_memberships.IndexOf(value) < 0)
                {
                    throw new InvalidOperationException();
                }
                _memberships.ForEach(a => { a.IsDefault = false; });
                value.IsDefault = true;
                // Dictionaries are filtered by the default membership's company account, so the
                // selections must be rechecked against the new lists.
                RefreshSelections();
            }
        }

        private readonly IUpdatesService _updatesService;
        private readonly ICustomFormManager _customFormManager;
        private readonly IRedialService _redialService;
        private readonly IMembershipService _membershipService;
        private readonly IImageStoreInfoService _imageStoreInfoService;
        private readonly IClientCallStateManager _clientCallStateManager;

        private const int RedialTimerInterval = 1000;
        private IList<MembershipModel> _memberships = new List<MembershipModel>();
        private LanguageSelectionListItemModel _language;
        private LanguageSelectionListItemModel _nativeLanguage;
        private ServiceTypeSelectionListItemModel _serviceType;
        private GenderToCallSelectionListItemModel _genderToCall;
        private bool  _isVideo;
        private RedialInfoModel _redialInfo;

        public OnDemandCallViewModel(IClientCallStateManager clientCallStateManager,
            IDictionaryService dictionaryService,
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IUpdatesService updatesService,
            IProcessStorage processStorage,
            ICustomFormManager customFormManager,
            IRedialService redialService,
            IMembershipService membershipService,
            IImageStoreInfoService imageStoreInfoService,
            IUserServiceAuthController userServiceAuthController)
            : base(validationContainer, dialogs, userService, processStorage, userServiceAuthController)
        {
            _clientCallStateManager = clientCallStateManager;
            _dictionaryService = dictionaryService;
            _updatesService = updatesService;
            _customFormManager = customFormManager;
            _redialService = redialService;
            _membershipService = membershipService;
            _imageStoreInfoService = imageStoreInfoService;
            // AutoReset keeps the timer firing each second until TimerOnElapsed disables it.
            _redialTimer.Enabled = false;
            _redialTimer.AutoReset = true;
            _redialTimer.Elapsed += TimerOnElapsed;

            // Both subscriptions are removed again in Destroy.
            _updatesService.ProfileUpdated += UpdatesSignalRServiceOnProfileChanged;
            _clientCallStateManager.CallCompleted += ClientCallStateManagerOnCallCompleted;
        }

        public override async Task Load()
        {
            await base.Load();
            // Without a signed-in user, network or updates connection, nothing is reloaded and the
            // current selections stay as they are.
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
                // Memberships are loaded first because both the redial lookup and
                // RefreshSelections read DefaultMembership.
                UpdateMemberships();
                // Async void and not awaited, so _loading is reset before the redial lookup
                // finishes.
                SetupRedialInfoAsync();
                RefreshSelections();
            }
            finally
            {
                // Reset even if UpdateMemberships or RefreshSelections throws, so later Load calls
                // run again.
                _loading = false;
            }
        }

        public async Task LoadFromServer()
        {
            await Load();
        }

        /// <summary>
        /// Each call builds new item instances, so the Contains checks in RefreshSelections rely on
        /// how the item model compares instances.
        /// </summary>
        public IList<LanguageSelectionListItemModel> GetLanguages()
        {
            if (DefaultMembership == null)
            {
                return _dictionaryService.GetLanguages().Select(x => new LanguageSelectionListItemModel(x)).ToList();
            }
            return _dictionaryService.GetLanguagesFor(IsVideo ? CommunicationTypeEnum.Video : CommunicationTypeEnum.Audio, DefaultMembership.CompanyAccountId)
                .Select(x => new LanguageSelectionListItemModel(x)).ToList();
        }

        public IList<ServiceTypeSelectionListItemModel> GetServiceTypes()
        {
            if (DefaultMembership == null)
            {
                return _dictionaryService.GetServiceTypes().Select(x => new ServiceTypeSelectionListItemModel(x)).ToList();
            }
            return _dictionaryService.GetServiceTypesFor(DefaultMembership.CompanyAccountId).Select(x => new ServiceTypeSelectionListItemModel(x)).ToList();
        }

        public IList<GenderToCallSelectionListItemModel> GetGenders()
        {
            return _dictionaryService.GetGenders().Select(x => new GenderToCallSelectionListItemModel(x)).ToList();
        }

        public async Task<PrecallFormViewModel> LoadPrecallForm(bool isRedial = false)
        {
            // A new call must pass validation first; a redial needs existing RedialInfo instead.
            if (!isRedial && !Validate())
            {
                return null;
            }

            if (isRedial && RedialInfo == null)
            {
                return null;
            }

            var serviceTypes = _dictionaryService.GetServiceTypes();
            var languages = _dictionaryService.GetLanguages();

            // For a redial, the ids stored in RedialInfo are looked up in the full, unfiltered
            // dictionaries, so a removed id leaves that value null.
            var isItVideoCall = !isRedial ? IsVideo : RedialInfo?.CommunicationTypeId == (int) CommunicationTypeEnum.Video;
            var serviceType    = isRedial ? serviceTypes?.FirstOrDefault(x => x.Id == RedialInfo?.ServiceTypeId) : ServiceType?.ServiceType;
            var langFrom       = isRedial ? languages?.FirstOrDefault(x => x.Id == RedialInfo?.LanguageFromId) : NativeLanguage?.Language;
            var langTo         = isRedial ? languages?.FirstOrDefault(x => x.Id == RedialInfo?.LanguageToId) : Language?.Language;
            var defaultMembership = DefaultMembership;
            if (defaultMembership == null)
            {
                return null;
            }

            var clientAccountId = defaultMembership.CompanyAccountId;
            // For a new call both flags are true; for a redial exactly one is, so a video redial
            // passes (false, true) and an audio redial (true, false). Gender comes from the
            // current selection, or NoPreference when none is set.
            var res = await _customFormManager.LoadPrecallForm(!isRedial || !isItVideoCall,
                !isRedial || isItVideoCall, 
                isRedial ? RedialInfo : null, 
                isItVideoCall ? CallTypeEnum.Video : CallTypeEnum.Audio, 
                langFrom, 
                langTo, 
                serviceType, 
                GenderToCall?.GenderToCall ?? GenderToCallEnum.NoPreference,
                clientAccountId);
            return res;
        }

        public async Task<bool> TryMakeCall(bool redial = false)
        {
            // Only a new call is validated; a redial takes all of its values from RedialInfo.
            if (!redial && !Validate())
            {
                ValidationHelper.CheckOrShowError();
                return false;
            }

            var defaultMembership = DefaultMembership;
            if (defaultMembership == null)
            {
                return false;
            }

            var clientAccountId = defaultMembership.CompanyAccountId;
            // A redial reuses the ids and the company account stamped on RedialInfo, with no
            // gender preference; a new call uses the current selections and the default
            // membership's account.
            var success = await _clientCallStateManager.MakeCall(new CallConnectionParametersModel()
            {
                ServiceTypeId = redial ? RedialInfo.ServiceTypeId : ServiceType.ServiceType.Id,
                LanguageFromId = redial ? RedialInfo.LanguageFromId : NativeLanguage.Language.Id,
                LanguageToId = redial ? RedialInfo.LanguageToId : Language.Language.Id,
                GenderToCall = redial ? GenderToCallEnum.NoPreference : GenderToCall.GenderToCall,
                IsVideo = redial ? RedialInfo.CommunicationTypeId == (int)CommunicationTypeEnum.Video : IsVideo,
                RedialInfo = redial ? RedialInfo : null,
                ClientCompanyAccountId = redial ? RedialInfo.ClientCompanyAccountId : clientAccountId
            });
            ValidationHelper.CheckOrShowError();
            if (!success)
            {
                // After a failed call the dictionaries are reloaded before false is returned.
                await _dictionaryService.UpdateDictionaries();
            }
            return success;
        }

        public override void Destroy()
        {
            if (_redialTimer != null)
            {
                var timer = _redialTimer;
                // Nulling the field before stopping makes a tick already queued to the main
                // thread, or a redial lookup finishing later, skip the timer.
                _redialTimer = null;
                timer.Elapsed -= TimerOnElapsed;
                timer.Stop();
                timer.Dispose();
            }
            _updatesService.ProfileUpdated -= UpdatesSignalRServiceOnProfileChanged;
            _clientCallStateManager.CallCompleted -= ClientCallStateManagerOnCallCompleted;
            base.Destroy();
        }

        private async void SetupRedialInfoAsync()
        {
            // With no default membership there is no account to query, and RedialInfo keeps its
            // previous value.
            var companyAccountId = DefaultMembership?.CompanyAccountId;
            if (companyAccountId == null)
            {
                return;
            }

            RedialInfoModel redialInfo;
            try
            {
                redialInfo = await _redialService.GetRedialInfo(companyAccountId.Value);
            }
            catch (Exception)
            {
                // A failing lookup is swallowed and leaves the previous RedialInfo in place, just
                // as a null result does.
                return;
            }
            if (redialInfo != null)
            {
                // Stamps the account the lookup used, which TryMakeCall sends as the client
                // account for a redial.
                redialInfo.ClientCompanyAccountId = companyAccountId.Value;
                if (_redialTimer != null)
                {
                    // Stops the countdown while the info is swapped, so re-enabling it gives the
                    // new offer a full first second before TimePassed advances.
                    _redialTimer.Enabled = false;
                }

                RedialInfo = redialInfo;
                if (_redialTimer != null)
                {
                    _redialTimer.Interval = RedialTimerInterval;
                    _redialTimer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Signed out, the selections are cleared. Otherwise each selection keeps its current
        /// value, or falls back to the user's profile default, and is then dropped if the filtered
        /// list does not contain it; for example, after switching to video, a target language not
        /// offered for video on that account becomes null and fails the Required check until
        /// another is chosen.
        /// </summary>
        private void RefreshSelections()
        {
            if (!UserService.IsAuthenticated)
            {
                Clear();
                return;
            }
            var serviceTypes = GetServiceTypes();
            var serviceType = ServiceType ?? (UserService.CurrentUser.DefaultServiceType != null ? new ServiceTypeSelectionListItemModel(UserService.CurrentUser.DefaultServiceType) : null);
            if (!serviceTypes.Contains(serviceType))
            {
                serviceType = null;
            }
            ServiceType = serviceType;

            var langs = GetLanguages();

            var nativeLang = NativeLanguage ?? (UserService.CurrentUser.NativeLanguage != null ? new LanguageSelectionListItemModel(UserService.CurrentUser.NativeLanguage) : null);
            if (!langs.Contains(nativeLang))
            {
                nativeLang = null;
            }
            NativeLanguage = nativeLang;

            var lang = Language ?? (UserService.CurrentUser.LastSelectedLanguageTo != null ? new LanguageSelectionListItemModel(UserService.CurrentUser.LastSelectedLanguageTo) : null);
            if (!langs.Contains(lang))
            {
                lang = null;
            }
            Language = lang;

            // Gender is never filtered, and IsVideo is always reset from the user's last on-demand
            // communication type.
            GenderToCall = GenderToCall ?? new GenderToCallSelectionListItemModel(UserService.CurrentUser.LastSelectedGenderToCall);
            IsVideo = UserService.CurrentUser.LastSelectedOnDemandCommunicationType == CommunicationTypeEnum.Video;
        }

        private void UpdateMemberships()
        {
            // Signed out, the list is left unchanged here; RefreshSelections empties it through
            // Clear.
            if(!UserService.IsAuthenticated) {
                return;
            }
            Memberships = _membershipService.GetMemberships();
        }

        private void Clear()
        {
            // GenderToCall and IsVideo are left as they are, and setting Language to null also
            // passes null to SetLastSelectedLanguageTo.
            Memberships = new List<MembershipModel>();
            ServiceType = null;
            Language = null;
            NativeLanguage = null;
        }

        [ValidationMethod("Languages", "Native Language and Language should be different.")]
        private bool ValidateLanguagesAreNotTheSame()
        {
            // A missing language passes here because the Required attributes report it; this check
            // fails only when both ids are equal.
            return NativeLanguage == null || Language == null || NativeLanguage.Language.Id != Language.Language.Id;
        }

        private void UpdatesSignalRServiceOnProfileChanged(object sender, ProfileModel e)
        {
            // Runs the refresh on the main thread, where the property-change notifications it
            // raises are handled.
            MainThread.BeginInvokeOnMainThread(RefreshSelections);
        }

        private void ClientCallStateManagerOnCallCompleted(object sender, EventArgs e)
        {
            // A finished call can change the redial offer, so it is fetched again.
            SetupRedialInfoAsync();
        }

        protected override void UserServiceAuthControllerOnUserSignIn(object sender, EventArgs e)
        {
            base.UserServiceAuthControllerOnUserSignIn(sender, e);
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Memberships are updated before the refresh so that the lists are filtered by the
                // new user's default membership.
                UpdateMemberships();
                RefreshSelections();
            });
        }

        protected override void UserServiceAuthControllerOnUserSignOut(object sender, EventArgs e)
        {
            base.UserServiceAuthControllerOnUserSignOut(sender, e);
            MainThread.BeginInvokeOnMainThread(RefreshSelections);
        }

        /// <summary>
        /// Each tick adds one to TimePassed, starting from whatever value the service returned, and
        /// raises RedialProgress; with Timeout 30 and TimePassed 0, tick 30 brings progress to 0
        /// and tick 31 clears RedialInfo and stops the timer. When RedialInfo is already null, a
        /// change for it is still raised so bindings refresh.
        /// </summary>
        private void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (RedialInfo != null && RedialInfo.TimePassed < RedialInfo.Timeout)
                {
                    RedialInfo.TimePassed++;
                    OnPropertyChanged(nameof(RedialProgress));
                }
                else
                {
                    if (RedialInfo != null)
                    {
                        RedialInfo = null;
                    }
                    else
                    {
                        OnPropertyChanged(nameof(RedialInfo));
                    }
                    if (_redialTimer != null)
                    {
                        _redialTimer.Enabled = false;
                    }
                }
            });
        }
    }
}
