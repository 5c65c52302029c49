/*
 * Gives the UI its skin id, the sign-in and main branding logo file paths, and the navigation text
 * color.
 */
using TORRINOR.Mobile.UIController.Theming;

namespace TORRINOR.Mobile.UIController.Controllers.Interfaces
{
    public interface IAppearanceManager
    {
        int SkinId { get; }

        string GetBrandingSignInLogoFilePath();

        string GetBrandingMainLogoFilePath();

        BLColor GetNavigationTextColor();
    }
}
