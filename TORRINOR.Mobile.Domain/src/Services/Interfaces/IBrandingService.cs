/*
 * Contract to save branding settings and to return the file paths of the sign-in logo and the main
 * logo.
 */
using TORRINOR.Mobile.Domain.Api.Models;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IBrandingService
    {
        Task SaveBrandingSettings(BrandingModel model);
        string GetBrandingSignInLogoPath();
        string GetBrandingMainLogoPath();
    }
}
