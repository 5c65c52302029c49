using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Android.Interop
{
    /// <summary>
    /// Web sign-in in the browser. It ends when the browser returns to the callback address or
    /// when the callback activity hands the address over, whichever comes first.
    /// </summary>
    public class WebAuthenticatorFixed : IWebAuthenticatorFixed
    {
        static TaskCompletionSource<WebAuthenticatorResult> _callback;

        public async Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            // A sign-in still waiting is cancelled by a new one.
            _callback?.TrySetCanceled();
            var callback = _callback = new TaskCompletionSource<WebAuthenticatorResult>();
            var browser = WebAuthenticator.AuthenticateAsync(url, callbackUrl);
            return await await Task.WhenAny(browser, callback.Task);
        }

        internal static void OnCallback(global::Android.Net.Uri data)
        {
            if (data != null)
            {
                _callback?.TrySetResult(new WebAuthenticatorResult(new Uri(data.ToString())));
            }
        }
    }

    /// <summary>
    /// Takes the callback address forwarded by WebAuthenticatorCallbackActivityFixed to the
    /// sign-in that waits for it.
    /// </summary>
    [Activity(NoHistory = true, LaunchMode = LaunchMode.SingleTop)]
    public class WebAuthenticatorIntermediateActivityFixed : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            WebAuthenticatorFixed.OnCallback(Intent?.Data);
            Finish();
        }
    }
}
