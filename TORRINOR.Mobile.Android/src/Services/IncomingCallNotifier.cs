/*
 * Turns incoming-call show and dismiss requests into start intents for
 * IncomingCallBackgroundService. The call message travels as the notification extra the service
 * reads.
 */
using System;
using Android.Content;
using Android.OS;
using TORRINOR.Mobile.Domain.Services.Interfaces;

namespace TORRINOR.Mobile.Android.Services
{
    /// <summary>
    /// Starts IncomingCallBackgroundService with either the show or the dismiss action.
    /// HasIncomingCall is true while that service runs (from show until dismiss).
    /// </summary>
    public class IncomingCallNotifier : IIncomingCallNotifier
    {
        private readonly Context _context;

        public bool HasIncomingCall => TorrinorApp.IsServiceRunning(typeof(IncomingCallBackgroundService));

        public IncomingCallNotifier(Context context)
        {
            _context = context;
        }

        public void ShowIncomingCallNotification(int callId, string message, bool isVideo)
        {
            var serviceIntent = new Intent(_context, typeof(IncomingCallBackgroundService));
            serviceIntent.SetAction(IncomingCallBackgroundService.Action.ShowIncomingCallAction);
            serviceIntent.PutExtra(IncomingCallBackgroundService.Extra.IncomingCallNotificationExtra, message);

            // From Android 8 on, StartForegroundService is used so the service may start while the
            // app is in the background. The service then promotes itself in OnStartCommand.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                _context.StartForegroundService(serviceIntent);
            }
            else
            {
                _context.StartService(serviceIntent);
            }
        }

        public void DismissIncomingCallNotification()
        {
            // When the service isn't running, nothing is sent, so no service instance is created
            // just to be stopped.
            if (!TorrinorApp.IsServiceRunning(typeof(IncomingCallBackgroundService)))
                return;
            var serviceIntent = new Intent(_context, typeof(IncomingCallBackgroundService));
            serviceIntent.SetAction(IncomingCallBackgroundService.Action.DismissIncomingCallAction);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                _context.StartForegroundService(serviceIntent);
            }
            else
            {
                _context.StartService(serviceIntent);
            }
        }
    }
}
