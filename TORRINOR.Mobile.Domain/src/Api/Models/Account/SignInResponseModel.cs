/*
 * Carries a token and a role string alongside the user account id, profile, branding, dictionaries
 * and quick dial settings; apart from token and role it matches the initial data response field
 * for field.
 */
using TORRINOR.Mobile.Domain.Api.Models.Appointment;
using TORRINOR.Mobile.Domain.Api.Models.Profile;
using TORRINOR.Mobile.Domain.Api.Models.QuickDial;

namespace TORRINOR.Mobile.Domain.Api.Models.Account
{
    public class SignInResponseModel
    {        
        public int UserAccountId { get; set; }
        public string Token { get; set; }
        public string Role { get; set; }
        public ProfileModel Profile { get; set; }
        public BrandingModel Branding { get; set; }
        public DictionariesModel Dictionaries { get; set; }
        public QuickDialSettingsDTO QuickDialSettings { get; set; }
    }
}
