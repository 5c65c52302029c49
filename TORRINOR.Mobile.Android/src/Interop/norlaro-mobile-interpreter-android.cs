/*
 * Adapts Android state to the shared infrastructure interfaces: whether the app counts as
 * backgrounded, whether microphone and camera permissions are held, and a push notification entry
 * point. The background check reads static flags from screen tracking and from both call services,
 * so it follows live call state without holding a reference to either service.
 */
namespace TORRINOR.Mobile.Android.Interop
{
    public class ApplicationStateProvider : global::TORRINOR.Mobile.Infrastructure.Common.Interfaces.IApplicationStateProvider
    {
        /// <summary>
        /// The app is in background only when no screen is active and neither a video nor a voice
        /// call is running, so an ongoing call keeps it in the foreground even with no screen
        /// shown.
        /// </summary>
        public global::System.Boolean InBackground =>
            !TorrinorApp.HasActiveScreen
            && !global::TORRINOR.Mobile.Android.Services.Twilio.TwilioVideoService.CallInProgress
            && !global::TORRINOR.Mobile.Android.Services.Twilio.TwilioVoiceService.CallInProgress;
    }

    public class PermissionProvider : global::TORRINOR.Mobile.Infrastructure.Common.Interfaces.IPermissionProvider
    {
        private readonly global::Android.Content.Context _context;

        public PermissionProvider(global::Android.Content.Context context)
        {
            // The context is kept for every later permission check, so a null one is rejected here
            // rather than at first use.
            _context = context ?? throw new global::System.ArgumentNullException(nameof(context));
        }

        public global::System.Nullable<System.Boolean> NotificationPermissionGranted => null;

        public global::System.Nullable<System.Boolean> AudioPermissionGranted
        {
            get
            {
                // Granted and Denied map to true and false; any other result maps to null, so
                // callers can tell an unknown answer from a refusal.
                switch (global::Android.Support.V4.Content.ContextCompat.CheckSelfPermission(_context, "android.permission.RECORD_AUDIO"))
                {
                    case global::Android.Content.PM.Permission.Denied:
                        return false;
                    case global::Android.Content.PM.Permission.Granted:
                        return true;
                    default:
                        return null;
                }
            }
        }

        public global::System.Nullable<System.Boolean> CameraPermissionGranted
        {
            get
            {
                switch (global::Android.Support.V4.Content.ContextCompat.CheckSelfPermission(_context, "android.permission.CAMERA"))
                {
                    case global::Android.Content.PM.Permission.Denied:
                        return false;
                    case global::Android.Content.PM.Permission.Granted:
                        return true;
                    default:
                        return null;
                }
            }
        }
    }

    public class PushNotifier : global::TORRINOR.Mobile.Infrastructure.Common.Interfaces.IPushNotifier
    {
        public void ShowNotification(global::System.String title,
            global::System.String message,
            global::System.Collections.Generic.IDictionary<global::System.String, global::System.String> additionalParameters)
        {
        }
    }
}
