using TORRINOR.Mobile.Domain.Models;

namespace TORRINOR.Mobile.Domain.Api.Models.OneSignal
{
    /// <summary>
    /// Tells the server which OneSignal players belong to this app instance.
    /// </summary>
    public class PushIdModel
    {
        public string AppInstanceId { get; set; }
        public string PlayerId { get; set; }
        public string NotificationPlayerId { get; set; }
        public DeviceInfoModel DeviceInfo { get; set; }
    }
}
