namespace TORRINOR.Mobile.Domain.Api.Models.Membership
{
    /// <summary>
    /// A company the user belongs to; CallRecording holds a CallRecordingEnum value.
    /// </summary>
    public class MembershipDTO
    {
        public int CompanyAccountId { get; set; }
        public int? MasterCompanyAccountId { get; set; }
        public string CompanyImageKey { get; set; }
        public string MasterCompanyImageKey { get; set; }
        public string CompanyAccountName { get; set; }
        public string MasterCompanyAccountName { get; set; }
        public bool IsDefault { get; set; }
        public int CallRecording { get; set; }
    }
}
