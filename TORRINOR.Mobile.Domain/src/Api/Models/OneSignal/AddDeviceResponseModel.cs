namespace TORRINOR.Mobile.Domain.Api.Models.OneSignal
{
    /// <summary>
    /// Id is the OneSignal player id.
    /// </summary>
    public class AddDeviceResponseModel
    {
        public bool Success { get; set; }
        public string Id { get; set; }
    }
}
