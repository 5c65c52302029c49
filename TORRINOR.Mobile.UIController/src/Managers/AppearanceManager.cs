/*
 * Exposes the branding logo paths from the branding service and picks the navigation text color
 * from the current skin id.
 */
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Theming;

namespace TORRINOR.Mobile.UIController.Managers
{
    public class AppearanceManager : IAppearanceManager
    {
        /// <summary>
        /// Resolved through the IoC helper on every read, not cached.
        /// </summary>
        public int SkinId => Infrastructure.Common.IoC.IoCHelper.Resolve<IAppInfoService>().Instance.SkinId;

        private readonly IBrandingService _brandingService;

        public AppearanceManager(IBrandingService brandingService)
        {
            _brandingService = brandingService;
        }

        public string GetBrandingSignInLogoFilePath()
        {
            return _brandingService.GetBrandingSignInLogoPath();
        }

        public string GetBrandingMainLogoFilePath()
        {
            return _brandingService.GetBrandingMainLogoPath();
        }

        public BLColor GetNavigationTextColor()
        {
            // Skin id 6 gets the dark gray text; every other skin gets white.
            return SkinId == 6
                ? ThemeHelper.Theme.GrayDark
                : ThemeHelper.Theme.White;
        }
    }
}
