/*
 * Runs a foreground service for an incoming call. Each non-null start intent first promotes the
 * service to the foreground with the incoming-call notification built from the message extra. The
 * intent's action then decides what happens: show opens IncomingCallScreen unless the app already
 * has an active screen, and dismiss removes the notification and stops the service. Binding
 * returns null, so clients can only start it.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using TORRINOR.Mobile.Android.Notifications;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Mobile.Infrastructure.Common.Log;

namespace TORRINOR.Mobile.Android.Services
{
    [Service(Name = "com.norlaro.interpreter.IncomingCallBackgroundService", Exported = false)]
    public class IncomingCallBackgroundService : Service
    {
        /// <summary>
        /// A fixed id means repeated starts update the same foreground notification instead of
        /// adding new ones.
        /// </summary>
        private const int IncomingCallNotificationId = 1010;

        public static class Extra
        {
            public static string IncomingCallNotificationExtra = "IncomingCallNotificationExtra";
        }

        public static class Action
        {
            public const string ShowIncomingCallAction = "IncomingCallAction";
            public const string DismissIncomingCallAction = "DismissIncomingCallAction";
        }

        public override void OnCreate()
        {
            LogHelper.Call("IncomingCallBackgroundService", "OnCreate");
            base.OnCreate();

            Initialization.InitialSetup(this);
            TORRINOR.Mobile.Android.Helpers.Branding.ApplySkinIfNeeded(this);
        }

        [return: GeneratedEnum]
        public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
        {
            LogHelper.Call("IncomingCallBackgroundService", "OnStartCommand");

            // The base result is returned for the show action and for unknown actions. Dismiss
            // returns NotSticky, so the system does not recreate the service after it stops
            // itself.
            var result = base.OnStartCommand(intent, flags, startId);

            if (intent != null)
            {
                // This runs before the action check, even for dismiss. On Android 8+ a service
                // started with StartForegroundService must call StartForeground shortly after
                // starting, or the system stops it with an error.
                StartForeground(IncomingCallNotificationId, NotificationFactory.CreateIncomingCallNotification(this, intent.GetStringExtra(Extra.IncomingCallNotificationExtra)));

                switch (intent.Action)
                {
                    case Action.ShowIncomingCallAction:
                        {
                            ShowIncomingCall();
                            break;
                        }
                    case Action.DismissIncomingCallAction:
                        {
                            DismissIncomingCall();
                            return StartCommandResult.NotSticky;
                        }
                }
            }

            return result;
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnDestroy()
        {
            LogHelper.Call("IncomingCallBackgroundService", "OnDestroy");
            base.OnDestroy();
        }

        private void ShowIncomingCall()
        {
            if (TorrinorApp.HasActiveScreen)
                return;

            var intent = new Intent(this, typeof(IncomingCallScreen));
            intent.SetAction(Action.ShowIncomingCallAction);
            // NewTask is required to start an activity from a service context. SingleTop reuses
            // the call screen if it is already at the top of its task.
            intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.NewTask);
            StartActivity(intent);
        }

        private void DismissIncomingCall()
        {
            // Passing true also removes the foreground notification.
            StopForeground(true);
            StopSelf();
        }
    }
}
