/*
 * Receives http and https links on the declared hosts under the declared paths, and forwards each
 * one to a UriNavigator after running the app's initial setup.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Android.Platform;

namespace TORRINOR.Mobile.Android.Screens
{
    [Activity(Theme = "@style/AppTheme.NorlaRo.Transparent",
              NoHistory = true)]
    [IntentFilter(new[] { Intent.ActionView },
                  Categories = new[]
                  {
                      Intent.CategoryDefault,
                      Intent.CategoryBrowsable
                  },
                  Priority = 100,
                  DataSchemes = new[]
                  {
                      "https",
                      "http"
                  },
                  DataHosts = new[]
                  {
                      "*.callefen.example",
                      "app.norlaro.example"
                  },
                  DataPathPrefix = "/app/interpreter/",
                  DataPath = "/app",
                  AutoVerify = true)]
    public class UriRedirectScreen : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Any other action, e.g. a plain launch, finishes at once without navigation.
            if (Intent.Action == Intent.ActionView)
            {
                ProcessRedirect(Intent.Data);
            }
            else
            {
                Finish();
            }
        }

        private void ProcessRedirect(Uri uri)
        {
            LogHelper.Call(nameof(UriRedirectScreen), nameof(ProcessRedirect), $"uri='{uri}'");

            // Called with this activity before the navigator is built, so setup always precedes
            // navigation.
            Initialization.InitialSetup(this);

            // The navigator takes a transition from this activity, which, having NoHistory, does
            // not remain in the back stack.
            var uriNavigator = new UriNavigator(Transition.From(this));

            uriNavigator.Open(uri);
        }
    }
}
