namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    /// <summary>
    /// Provides UI application info.
    /// </summary>
    public interface IAppInfo
    {
        /// <summary>
        /// Gets unique app's device ID.
        /// </summary>
        string DeviceID { get; }

        string BaseUrl { get; }
    }
}
