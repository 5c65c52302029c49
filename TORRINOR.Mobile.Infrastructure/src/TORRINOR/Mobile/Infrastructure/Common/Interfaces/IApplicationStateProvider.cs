namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    /// <summary>
    /// Provides application's state.
    /// </summary>
    public interface IApplicationStateProvider
    {
        /// <summary>
        /// Gets a value indicating whether app is in background.
        /// </summary>
        bool InBackground { get; }
    }
}
