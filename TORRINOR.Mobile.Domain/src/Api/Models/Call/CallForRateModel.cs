namespace TORRINOR.Mobile.Domain.Api.Models.Call
{
    /// <summary>
    /// Sent by the call hub when a call ends and may be rated.
    /// </summary>
    public class CallForRateModel
    {
        public int CallId { get; set; }
    }
}
