using Android.Content;
using Android.Net;
using System.Collections.Generic;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.Android.Helpers
{
    public class MarketHelper : IAppsMarket
    {
        public string MarketName => "Google Play";

        private Context _context;

        public MarketHelper(Context context)
        {
            _context = context;
        }

        public void OpenCurrentAppDetails()
        {
            string package = _context.PackageName;
            if (!TryOpenAppInGooglePlay(package))
            {
                OpenAppInWebGooglePlay(package);
            }
        }

        public bool TryOpenAppInGooglePlay(string package)
        {
            Intent intent = new Intent(Intent.ActionView, Uri.Parse($"market://details?id={package}"));
            // Flags 0 means no extra filtering of the matching activities.
            IList<global::Android.Content.PM.ResolveInfo> resolvedInfoList = _context.PackageManager.QueryIntentActivities(intent, 0);
            foreach (global::Android.Content.PM.ResolveInfo resolveInfo in resolvedInfoList)
            {
                if (resolveInfo.ActivityInfo.ApplicationInfo.PackageName.Equals("com.android.vending"))
                {
                    var activity = resolveInfo.ActivityInfo;
                    ComponentName name = new ComponentName(activity.ApplicationInfo.PackageName, activity.Name);
                    // NewTask is needed when _context is not an activity; ClearTop and
                    // ResetTaskIfNeeded bring an existing store task to this page.
                    intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask | ActivityFlags.ResetTaskIfNeeded);
                    // Setting the component sends the intent straight to the Play Store activity
                    // with no chooser.
                    intent.SetComponent(name);
                    _context.StartActivity(intent);
                    return true;
                }
            }

            return false;
        }

        public void OpenAppInWebGooglePlay(string package)
        {
            Intent intent = new Intent(Intent.ActionView, Uri.Parse($"https://play.google.com/store/apps/details?id={package}"));
            // NewTask lets this start from a non-activity context such as the application.
            intent.AddFlags(ActivityFlags.NewTask);
            _context.StartActivity(intent);
        }
    }
}
