/*
 * An edit form for the signed-in client's profile: name, email, picture, native language and
 * default service level, with the last two held as selection-list items. The fields are filled
 * from UserService.CurrentUser at construction, from a fresh GetProfile on Load, from CurrentUser
 * again after a successful save, and whenever the updates service reports a profile change. Server
 * calls run inside StartUIBlockingProcessIfNeeded. Results are applied only when
 * ValidationContainer is still empty afterwards, so a call that records errors leaves the form as
 * it was. GetLanguages and GetServiceTypes build the pick lists from the dictionary service.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;
using System.Linq;
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.UIController.Models.Common;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.ClientApp
{
    public class ClientSettingsViewModel : SettingsViewModelBase
    {
        private readonly IDictionaryService _dictionaryService;

        private LanguageSelectionListItemModel _nativeLanguageItemModel;
        private ServiceTypeSelectionListItemModel _deafultServiceTypeItemModel;

        /// <summary>
        /// Null means no language is selected. SaveAccountInfo then passes a null language through
        /// the ?. operator.
        /// </summary>
        [Required(ErrorMessage = "Native Language is required.")]
        public LanguageSelectionListItemModel NativeLanguageItemModel
        {
            get => _nativeLanguageItemModel;
            set
            {
                // Each refresh builds a new item, so unless the item type defines its own
                // equality, every refresh raises PropertyChanged.
                if (_nativeLanguageItemModel != value)
                {
                    _nativeLanguageItemModel = value;
                    OnPropertyChanged(nameof(NativeLanguageItemModel));   
                }
            }
        }

        [Required(ErrorMessage = "Default Service Level is required.")]
        public ServiceTypeSelectionListItemModel DefaultServiceLevelItemModel
        {
            get => _deafultServiceTypeItemModel;
            set
            {
                if (_deafultServiceTypeItemModel != value)
                {
                    _deafultServiceTypeItemModel = value;
                    OnPropertyChanged(nameof(DefaultServiceLevelItemModel));   
                }
            }
        }

        public ClientSettingsViewModel(ICallFlowService callFlowService,
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            ILogService logService,
            IUpdatesService updatesService,
            IProcessStorage processStorage,
            IAppCallStateManager appCallStateManager,
            IConnectionController connectionController,
            IDictionaryService dictionaryService,
            IUserServiceAuthController userServiceAuthController)
            : base(callFlowService, validationContainer, dialogs, userService, updatesService, processStorage,
                appCallStateManager, connectionController, logService, userServiceAuthController)
        {
            _dictionaryService = dictionaryService;

            // Subscribed here and removed in Destroy.
            UpdatesService.ProfileUpdated += UpdatesSignalRServiceOnProfileChanged;

            // When signed out, the fields stay null until a later Load or profile update fills
            // them.
            if (UserService.IsAuthenticated)
            {
                FirstName = UserService.CurrentUser.FirstName;
                LastName = UserService.CurrentUser.LastName;
                Email = UserService.CurrentUser.Email;
                ImageUrl = UserService.CurrentUser.ImageUrl;
                NativeLanguageItemModel = UserService.CurrentUser.NativeLanguage != null
                    ? new LanguageSelectionListItemModel(UserService.CurrentUser.NativeLanguage)
                    : null;
                DefaultServiceLevelItemModel = UserService.CurrentUser.DefaultServiceType != null
                    ? new ServiceTypeSelectionListItemModel(UserService.CurrentUser.DefaultServiceType)
                    : null;
            }
        }

        public override async Task Load()
        {
            await base.Load();
            
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
                return;

            await StartUIBlockingProcessIfNeeded("ClientSettingsViewModel.Load", async () =>
            {
                // Cleared before the request, so the IsEmpty test after it reflects only this
                // call.
                ValidationContainer.Clear();
                var profile = await UserService.GetProfile();
                if (ValidationContainer.IsEmpty)
                {
                    FirstName = profile.FirstName;
                    LastName = profile.LastName;
                    Email = profile.Email;
                    // Unlike the profile-update handler, Load also refreshes ImageUrl.
                    ImageUrl = profile.ImageUrl;
                    NativeLanguageItemModel = profile.NativeLanguage != null
                        ? new LanguageSelectionListItemModel(profile.NativeLanguage)
                        : null;
                    DefaultServiceLevelItemModel = profile.DefaultServiceType != null
                        ? new ServiceTypeSelectionListItemModel(profile.DefaultServiceType)
                        : null;
                }
            });
        }

        public IList<LanguageSelectionListItemModel> GetLanguages()
        {
            // Languages are sorted by display text. Service types below keep the dictionary's
            // order.
            return _dictionaryService.GetLanguages().Select(x => new LanguageSelectionListItemModel(x)).OrderBy(x => x.Text).ToList();
        }

        public IList<ServiceTypeSelectionListItemModel> GetServiceTypes()
        {
            return _dictionaryService.GetServiceTypes().Select(x => new ServiceTypeSelectionListItemModel(x)).ToList();
        }

        public override void Destroy()
        {
            UpdatesService.ProfileUpdated -= UpdatesSignalRServiceOnProfileChanged;
            base.Destroy();
        }

        public override async Task SaveAccountInfo()
        {
            // Does nothing, with no message, when signed out or offline.
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
                return;
            // A failed validation stops before any server call.
            if (!Validate())
                return;
            await StartUIBlockingProcessIfNeeded(RuntimeInfoHelper.CallerMethodFullName(this, nameof(SaveAccountInfo)), async () =>
            {
                ValidationContainer.Clear();
                // An unselected item sends null for that value.
                await UserService.SaveClientProfile(PicturePath, FirstName, LastName, NativeLanguageItemModel?.Language, DefaultServiceLevelItemModel?.ServiceType);
                if (ValidationContainer.IsEmpty)
                {
                    // PicturePath is cleared so the next save does not pass the same picture
                    // again. The form then reloads from CurrentUser rather than keeping the typed
                    // values.
                    PicturePath = null;
                    FirstName = UserService.CurrentUser.FirstName;
                    LastName = UserService.CurrentUser.LastName;
                    Email = UserService.CurrentUser.Email;
                    ImageUrl = UserService.CurrentUser.ImageUrl;
                    NativeLanguageItemModel = UserService.CurrentUser.NativeLanguage != null
                        ? new LanguageSelectionListItemModel(UserService.CurrentUser.NativeLanguage)
                        : null;
                    DefaultServiceLevelItemModel = UserService.CurrentUser.DefaultServiceType != null
                        ? new ServiceTypeSelectionListItemModel(UserService.CurrentUser.DefaultServiceType)
                        : null;
                }
            });
        }

        public override async Task SignOut()
        {
            await base.SignOut();
            // The fields are cleared only if sign-out recorded no validation errors.
            if (ValidationContainer.IsEmpty)
            {
                FirstName = null;
                LastName = null;
                Email = null;
                ImageUrl = null;
                NativeLanguageItemModel = null;
                DefaultServiceLevelItemModel = null;
            }
        }

        private void UpdatesSignalRServiceOnProfileChanged(object sender, ProfileModel e)
        {
            // Posted to the main thread because it changes bound properties. It reads CurrentUser
            // rather than the ProfileModel argument, and it leaves ImageUrl unchanged.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                FirstName = UserService.CurrentUser.FirstName;
                LastName = UserService.CurrentUser.LastName;
                Email = UserService.CurrentUser.Email;
                NativeLanguageItemModel = UserService.CurrentUser.NativeLanguage != null
                    ? new LanguageSelectionListItemModel(UserService.CurrentUser.NativeLanguage)
                    : null;
                DefaultServiceLevelItemModel = UserService.CurrentUser.DefaultServiceType != null
                    ? new ServiceTypeSelectionListItemModel(UserService.CurrentUser.DefaultServiceType)
                    : null;
            });
        }
    }
}
