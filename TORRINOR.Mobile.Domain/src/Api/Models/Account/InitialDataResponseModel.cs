/*
 * Bundles a user account id with profile, branding, dictionaries and quick dial settings; the
 * sign-in response carries these same fields plus a token and role.
 */
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.Api.Models.QuickDial;

namespace TORRINOR.Mobile.Domain.Api.Models.Account
{
    public class InitialDataResponseModel
    {
        public int UserAccountId { get; set; }
        public ProfileModel Profile { get; set; }
        public BrandingModel Branding { get; set; }
        public DictionariesModel Dictionaries { get; set; }
        public QuickDialSettingsDTO QuickDialSettings { get; set; }
    }
}
