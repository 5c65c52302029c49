namespace TORRINOR.Mobile.Domain.Api.Models.Call
{
    /// <summary>
    /// The other party of a call as shown to the user.
    /// </summary>
    public class InterlocutorInfoModel
    {
        public int UserAccountId { get; set; }
        public string RequiredName { get; set; }
        public string CompanyName { get; set; }
        public string ImageKey { get; set; }
        public string ImageUrl { get; set; }
        public double Rating { get; set; }
        public string DeviceId { get; set; }
    }
}
