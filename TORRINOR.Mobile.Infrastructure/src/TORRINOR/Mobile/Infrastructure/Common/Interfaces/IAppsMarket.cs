namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    /// <summary>
    /// The market name and the store page come from the platform, so shared code reaches them
    /// through this.
    /// </summary>
    public interface IAppsMarket
    {
        /// <summary>
        /// Gets the name of the market.
        /// </summary>
        string MarketName { get;  }

        /// <summary>
        /// Opens the current app in the market.
        /// </summary>
        void OpenCurrentAppDetails();
    }
}
