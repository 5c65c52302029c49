namespace TORRINOR.Mobile.Domain.Models
{
    public enum DeviceTypeEnum
    {
        Unknown = 0,

        /// <summary>
        /// Sent to the server as a number.
        /// </summary>
        Phone = 1,
        WebClient = 2,
        /// <summary>
        /// Phone and WebClient together; shown when the profile holds no device type.
        /// </summary>
        Both = 3
    }
}
