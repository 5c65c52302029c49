/*
 * Runs a web authentication flow from a start URL to a callback URL and returns the
 * Xamarin.Essentials result asynchronously.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    public interface IWebAuthenticatorFixed
    {
        Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl);
    }
}
