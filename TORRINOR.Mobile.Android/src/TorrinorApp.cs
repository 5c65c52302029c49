/*
 * Custom Android application class that runs process-wide startup and tracks whether one of the
 * app's own screens is in the foreground. OnCreate first clears cached map files once per install.
 * It then registers itself for activity lifecycle callbacks, runs Initialization.InitialSetup, and
 * initializes the current-activity plugin and Xamarin.Essentials. The resume and pause callbacks
 * change a static flag only for BaseActivity instances, and other code reads that flag through
 * HasActiveScreen. A static helper checks whether a given service class is among the running
 * services.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Java.IO;
using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using Plugin.CurrentActivity;
using Xamarin.Essentials;
using Debug = System.Diagnostics.Debug;


namespace TORRINOR.Mobile.Android
{
    [Application(LargeHeap = true, Debuggable = false)]
    public class TorrinorApp : MultiDexApplication, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Marked volatile so that a read from any thread sees the latest value written by the
        /// lifecycle callbacks.
        /// </summary>
        private static volatile bool _hasActiveScreen;
        public static bool HasActiveScreen => _hasActiveScreen;

        /// <summary>
        /// The Xamarin runtime uses this handle constructor to create the managed application
        /// object.
        /// </summary>
        public TorrinorApp(IntPtr handle, global::Android.Runtime.JniHandleOwnership ownership) : base(handle, ownership)
        {

        }
        public override void OnLowMemory()
        {
            LogHelper.Call("TorrinorApp", "OnLowMemory", null);
            base.OnLowMemory();
        }
        public override void OnCreate()
        {
            base.OnCreate();

            // Runs before the rest of startup, so the files are already deleted by the time later
            // steps in OnCreate run.
            FixGoogleMapBug();

            // register to lifecycle events
            RegisterActivityLifecycleCallbacks(this);

            // InitialSetup guards itself, so calling it again in the same process does nothing
            // further.
            Initialization.InitialSetup(Application.Context);

            CrossCurrentActivity.Current.Init(
                    this);

            Xamarin.Essentials.Platform.Init(this);
           
        }

        /// <summary>
        /// https://issuetracker.google.com/issues/154855417
        /// This hacky workaround for a bug with Google Play Services version that doesn't have a fix yet.
        /// https://groups.google.com/forum/?utm_medium=email&utm_source=footer#!msg/google-maps-js-api-v3/nPW2XlOCC0g/7Qg9mufEAQAJ
        /// </summary>
        private void FixGoogleMapBug()
        {
            // Any exception is swallowed, so this cleanup cannot stop app startup. If it throws
            // before the flag is written, the cleanup runs again on the next launch.
            try
            {
                var preferences = GetSharedPreferences("google_bug_154855417", FileCreationMode.Private);
                // The "fixed" key records that the cleanup is done, so later launches skip it.
                if (!preferences.Contains("fixed"))
                {
                    // File.Delete returns false when a file is absent, so a missing file does not
                    // stop the flag from being written.
                    File file = new File(FilesDir, "ZoomTables.data");
                    File prefsFile = new File(FilesDir, "SavedClientParameters.data.cs");
                    File cacheFile = new File(FilesDir, "DATA_ServerControlledParametersManager.data." + BaseContext.PackageName);
                    File cacheFile2 = new File(FilesDir, "DATA_ServerControlledParametersManager.data.v1." + BaseContext.PackageName);
                    file.Delete();
                    prefsFile.Delete();
                    cacheFile.Delete();
                    cacheFile2.Delete();
                    preferences.Edit().PutBoolean("fixed", true).Apply();
                }
            }
            catch (Exception)
            {
            }
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {

        }
        public void OnActivityDestroyed(Activity activity)
        {

        }

        public void OnActivityPaused(Activity activity)
        {
            // Only BaseActivity screens change the flag. When moving between two such screens, the
            // pause clears it and the following resume sets it again.
            if (activity is BaseActivity)
            {
                _hasActiveScreen = false;
            }
        }
        public void OnActivityResumed(Activity activity)
        {
            if (activity is BaseActivity)
            {
                _hasActiveScreen = true;
            }
        }
        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {

        }
        public void OnActivityStarted(Activity activity)
        {

        }
        public void OnActivityStopped(Activity activity)
        {

        }

        /// <summary>
        /// Compares each running service's class name with the Java canonical name of serviceType,
        /// and returns false when none matches. int.MaxValue asks for as many entries as the system
        /// will return.
        /// </summary>
        public static bool IsServiceRunning(Type serviceType)
        {
            ActivityManager manager = (ActivityManager)Application.Context.GetSystemService(
                        global::Android.Content.Context.ActivityService);
            IList<ActivityManager.RunningServiceInfo> services = manager.GetRunningServices(int.MaxValue);
            foreach (ActivityManager.RunningServiceInfo service in services)
            {
                if (service.Service.ClassName.Equals(Java.Lang.Class.FromType(serviceType).CanonicalName))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
