namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    /// <summary>
    /// Provides authorization token.
    /// </summary>
    public interface IAuthorizationTokenProvider
    {
        /// <summary>Gets the authorization token.</summary>
        string AuthorizationToken { get;  }
    }
}
