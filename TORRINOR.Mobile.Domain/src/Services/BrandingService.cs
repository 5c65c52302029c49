/*
 * Saves a user's branding choices and exposes the paths of the branding logo images.
 * SaveBrandingSettings copies the model onto the current user and persists it, deletes both cached
 * logo files, resets the app instance's skin, and then, only when branding is enabled, downloads
 * fresh logos and applies the model's skin before persisting the app instance. The two path
 * getters look in the photos directory for the same file names that SaveBrandingSettings passes to
 * the media service. They return null when branding is off or the file is absent.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Domain.Api.Models;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Account;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Interfaces;

namespace TORRINOR.Mobile.Domain.Services
{
    public class BrandingService : IBrandingService
    {
        private readonly IDbContext _dbContext;
        private readonly IMediaService _mediaService;
        private readonly IDirectoryProvider _directoryProvider;

        /// <summary>
        /// Property-injected, not passed to the constructor. It must be set before
        /// SaveBrandingSettings or GetBrandingMainLogoPath runs, or reading IsAuthenticated throws
        /// NullReferenceException.
        /// </summary>
        public IUserService UserService { get; set; }

        public BrandingService(IDbContext dbContext, IMediaService mediaService, IDirectoryProvider directoryProvider)
        {
            this._dbContext = dbContext;
            this._mediaService = mediaService;
            this._directoryProvider = directoryProvider;
        }

        /// <summary>
        /// Does nothing for an unauthenticated user. Otherwise both database updates run, and any
        /// exception from the awaited downloads stops the method before the app instance is saved.
        /// </summary>
        public async Task SaveBrandingSettings(BrandingModel model)
        {
            if (!UserService.IsAuthenticated)
            {
                return;
            }

            UserService.CurrentUser.BrandingSettings = model.To(x => new BrandingSettings()
                                                                      {
                                                                          SharedDomain = x.SharedDomain,
                                                                          Subdomain = x.Subdomain,
                                                                          PrivacyPolicyUrl = x.PrivacyPolicyUrl,
                                                                          TermsAndConditionsUrl = x.TermsAndConditionsUrl,
                                                                          OnCallCompanyName = x.OnCallCompanyName,
                                                                          IsBrandingEnabled = x.IsBrandingEnabled
                                                                      });

            // The user record is written before any image work, so the new settings are stored
            // even if a later download fails.
            _dbContext.RunDbOperation(() => _dbContext.Db.Update(UserService.CurrentUser), true);

            // Both cached logos are deleted on every save, so turning branding off leaves no stale
            // images for the path getters to find.
            _mediaService.RemoveImage("branding_logo.jpg");
            _mediaService.RemoveImage("branding_signinlogo.jpg");

            // The skin is reset to 1 with no name before the enabled check, so a save with
            // IsBrandingEnabled false always reverts to that skin.
            var appInstance = IoCHelper.Resolve<IAppInfoService>().Instance;
            appInstance.SkinId = 1;
            appInstance.SkinName = null;
            if (model.IsBrandingEnabled)
            {
                await _mediaService.SaveImage($"https://{model.Subdomain}.{model.SharedDomain}/api/mobile/v1/branding/placeholder/MainLogo", "branding_logo.jpg");
                await _mediaService.SaveImage($"https://{model.Subdomain}.{model.SharedDomain}/api/mobile/v1/branding/placeholder/SignInLogo", "branding_signinlogo.jpg");
                appInstance.SkinId = model.SkinId;
                appInstance.SkinName = model.SkinName;
            }

            // Saved in every path, so the skin reset or the new skin is persisted.
            _dbContext.RunDbOperation(() => _dbContext.Db.Update(appInstance), true);
        }

        public string GetBrandingSignInLogoPath()
        {
            // Gated on the app-wide ApplicationSettings flag rather than on the current user, so
            // this getter needs no authentication and never touches UserService.
            if (!ApplicationSettings.IsBrandingEnabled)

            {
                return null;
            }

            var filePath = Path.Combine(_directoryProvider.PhotosDirectory, "branding_signinlogo.jpg");
            return File.Exists(filePath) ? filePath : null;
        }

        public string GetBrandingMainLogoPath()
        {
            if (!UserService.IsAuthenticated)
            {
                return null;
            }

            // A user whose BrandingSettings was never saved has a null object, which is treated as
            // branding disabled.
            if ((UserService.CurrentUser.BrandingSettings == null) || !UserService.CurrentUser.BrandingSettings.IsBrandingEnabled)
            {
                return null;
            }

            var filePath = Path.Combine(_directoryProvider.PhotosDirectory, "branding_logo.jpg");
            return File.Exists(filePath) ? filePath : null;
        }
    }
}
