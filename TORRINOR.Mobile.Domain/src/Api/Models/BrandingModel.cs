namespace TORRINOR.Mobile.Domain.Api.Models
{
    /// <summary>
    /// Branding of a branded build; the logos are served under Subdomain.SharedDomain.
    /// </summary>
    public class BrandingModel
    {
        public string SharedDomain { get; set; }
        public string Subdomain { get; set; }
        public string PrivacyPolicyUrl { get; set; }
        public string TermsAndConditionsUrl { get; set; }
        public string OnCallCompanyName { get; set; }
        public bool IsBrandingEnabled { get; set; }
        public int SkinId { get; set; }
        public string SkinName { get; set; }
    }
}
