namespace TORRINOR.Mobile.Domain.Api.Models.Call
{
    /// <summary>
    /// Admits (Confirm true) or rejects a third party waiting to join a call.
    /// </summary>
    public class ThirdPartyParticipantConfirmModel
    {
        public int CallId { get; set; }
        public int ThirdPartyParticipantId { get; set; }
        public bool Confirm { get; set; }
    }
}
