namespace TORRINOR.Mobile.Domain.Api.Models.OneSignal
{
    /// <summary>
    /// Registers a push token with OneSignal; Identifier is the token.
    /// </summary>
    public class AddDeviceRequestModel
    {
        public string AppId { get; set; }
        public OneSignalDeviceTypeEnum DeviceType { get; set; }
        public string Identifier { get; set; }
        public string ExternalUserId { get; set; }
    }
}
