namespace TORRINOR.Mobile.Domain.Api.Models.OneSignal
{
    /// <summary>
    /// OneSignal's device_type values.
    /// </summary>
    public enum OneSignalDeviceTypeEnum
    {
        iOS = 0,
        Android = 1
    }
}
