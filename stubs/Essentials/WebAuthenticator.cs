// Stand-in for Xamarin.Essentials.WebAuthenticator: the phone's browser. It opens the sign-in page,
// follows the server's redirects and returns when one of them leads to the callback address.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class WebAuthenticatorResult
    {
        public WebAuthenticatorResult(Uri uri)
        {
            foreach (var part in new[] { uri.Query, uri.Fragment })
            {
                foreach (var pair in part.TrimStart('?', '#').Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    var keyValue = pair.Split('=', 2);
                    Properties[WebUtility.UrlDecode(keyValue[0])] = keyValue.Length > 1 ? WebUtility.UrlDecode(keyValue[1]) : string.Empty;
                }
            }
        }

        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public static class WebAuthenticator
    {
        const int MaxRedirects = 10;

        public static async Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            for (var i = 0; i < MaxRedirects; i++)
            {
                Console.WriteLine($"[browser] {url}");
                using var response = await client.GetAsync(url);
                var location = response.Headers.Location;
                // A page that does not redirect ends the flow, since no user is there to fill it
                // in; the real browser would wait for the user.
                if (location == null)
                    throw new TaskCanceledException($"The page {url} did not return to the app.");
                url = location.IsAbsoluteUri ? location : new Uri(url, location);
                if (url.Scheme == callbackUrl.Scheme)
                    return new WebAuthenticatorResult(url);
            }
            throw new TaskCanceledException("Too many redirects.");
        }
    }
}
