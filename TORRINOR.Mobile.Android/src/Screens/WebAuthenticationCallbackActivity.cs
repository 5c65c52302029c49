using Android.App;
using Android.Content.PM;
using TORRINOR.Mobile.Android.Interop;

namespace TORRINOR.Mobile.Android.Screens
{
    /// <summary>
    /// Receives the norlaro scheme redirect at the end of web sign-in. All handling is inherited
    /// from the base callback activity.
    /// </summary>
    [Activity(
        NoHistory=true, 
        LaunchMode = LaunchMode.SingleTop
    )]
    [IntentFilter(new[] { global::Android.Content.Intent.ActionView },
        Categories = new[]
        {
            global::Android.Content.Intent.CategoryDefault,
            global::Android.Content.Intent.CategoryBrowsable
        },
        DataScheme = "norlaro"
    )]
    public class WebAuthenticationCallbackActivity : WebAuthenticatorCallbackActivityFixed
    {
    }
}
