/*
 * Branding values for an account; User stores an instance packed into its BrandingSettings string
 * column.
 */
namespace TORRINOR.Mobile.Domain.Models.Account
{
    public class BrandingSettings
    {
        public string SharedDomain { get; set; }

        public string Subdomain { get; set; }

        public string PrivacyPolicyUrl { get; set; }

        public string TermsAndConditionsUrl { get; set; }

        public string OnCallCompanyName { get; set; }

        public bool IsBrandingEnabled { get; set; }
    }
}
