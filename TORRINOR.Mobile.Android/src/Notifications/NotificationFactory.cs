/*
 * Builds the app's notifications: general messages, appointment reminders and notes, a ringing
 * incoming call, and ongoing voice or video calls. Each builder method creates an Intent for the
 * screen a tap should open and wraps it in a PendingIntent. It then makes sure the matching
 * channel exists, fills a NotificationCompat.Builder and returns the built Notification for the
 * caller to post. Channels are created only on Android O and later, where a channel's importance,
 * sound and vibration replace the builder's priority, sound and vibrate settings.
 * NotificationGroups holds the channel ids shared by builders and channel creators, plus numeric
 * notification ids.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using TORRINOR.Mobile.Android.Screens;
using TORRINOR.Mobile.Android.Screens.Appointment;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Mobile.Android.Screens.Note;
using System;

namespace TORRINOR.Mobile.Android.Notifications
{
    public static class NotificationFactory
    {
        private static readonly int DefaultIconId = Resource.Drawable.ic_notification;
        /// <summary>
        /// The first value is the delay before vibrating, and later values alternate on and off in
        /// milliseconds: wait 0, buzz 250, pause 250, buzz 250, giving two short pulses.
        /// </summary>
        private static readonly long[] DefaultVibratePattern = { 0, 250, 250, 250 };

        public static Notification CreateNotification(Context context, string title, string message)
        {
            var intent = new Intent(context.ApplicationContext, typeof(StarterActivity));
            // NewTask is needed because the activity is started from the application context
            // rather than from an activity.
            intent.AddFlags(ActivityFlags.NewTask);
            // PendingIntents here use UpdateCurrent, so notifications with the same request code
            // that target the same screen share one PendingIntent and the newest extras overwrite
            // older ones.
            var pendingIntent = PendingIntent.GetActivity(context.ApplicationContext,
                0, intent, PendingIntentFlags.UpdateCurrent);

            // On O and later, a notification posted to a channel that does not exist is not shown.
            // Re-creating an existing channel keeps its sound, vibration and importance, so
            // changes made here reach only new installs or a new channel id.
            CreateOtherChannel(context);

            var alarmSound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
            // Below O, the priority, sound and vibrate values set here take effect; from O on, the
            // Other channel's settings decide.
            var builder = new NotificationCompat.Builder(context, NotificationGroups.Channel.Other)
                .SetSmallIcon(DefaultIconId)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetAutoCancel(true)
                .SetSound(alarmSound)
                .SetContentIntent(pendingIntent)
                .SetPriority(NotificationCompat.PriorityDefault)
                .SetBadgeIconType(NotificationCompat.BadgeIconSmall)
                .SetCategory(NotificationCompat.CategoryEvent)
                .SetVibrate(DefaultVibratePattern);

            return builder.Build();
        }

        public static Notification CreateAppointmentNotification(Context context, string title, string message, int appointmentId)
        {
            var intent = new Intent(context.ApplicationContext, typeof(AppointmentInfoScreen));
            // ResetTaskIfNeeded and ReorderToFront bring an existing task, and a running instance
            // of the screen, forward instead of stacking a new copy.
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ResetTaskIfNeeded | ActivityFlags.ReorderToFront);
            intent.PutExtra("appointment_id", appointmentId);
            // Using the appointment id as the request code keeps one PendingIntent per
            // appointment. Ids 12 and 15 give two PendingIntents, each carrying its own id extra,
            // and the notes builder gets its own pair because its target screen differs.
            var pendingIntent = PendingIntent.GetActivity(context.ApplicationContext, appointmentId, intent, PendingIntentFlags.UpdateCurrent);

            CreateAppointmentsChannel(context);

            global::Android.Net.Uri alarmSound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);

            // PriorityMax gives a heads-up display below O; on O and later, the Max-importance
            // appointment channel plays that role.
            return new NotificationCompat.Builder(context, NotificationGroups.Channel.Appointment)
                .SetSmallIcon(DefaultIconId)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetAutoCancel(true)
                .SetSound(alarmSound)
                .SetContentIntent(pendingIntent)
                .SetPriority(NotificationCompat.PriorityMax)
                .SetBadgeIconType(NotificationCompat.BadgeIconSmall)
                .SetCategory(NotificationCompat.CategoryEvent)
                .SetVibrate(DefaultVibratePattern)
                .Build();
        }

        public static Notification CreateAppointmentNoteNotification(Context context, string title, string message, int appointmentId)
        {
            var intent = new Intent(context.ApplicationContext, typeof(AppointmentNotesScreen));
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ResetTaskIfNeeded | ActivityFlags.ReorderToFront);
            intent.PutExtra("appointment_id", appointmentId);
            var pendingIntent = PendingIntent.GetActivity(context.ApplicationContext, appointmentId, intent, PendingIntentFlags.UpdateCurrent);

            CreateAppointmentsChannel(context);

            global::Android.Net.Uri alarmSound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);

            // Shares the appointment channel but uses CategoryMessage, where the appointment
            // builder uses CategoryEvent.
            return new NotificationCompat.Builder(context, NotificationGroups.Channel.Appointment)
                .SetSmallIcon(DefaultIconId)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetAutoCancel(true)
                .SetSound(alarmSound)
                .SetContentIntent(pendingIntent)
                .SetPriority(NotificationCompat.PriorityMax)
                .SetBadgeIconType(NotificationCompat.BadgeIconSmall)
                .SetCategory(NotificationCompat.CategoryMessage)
                .SetVibrate(DefaultVibratePattern)
                .Build();
        }

        public static Notification CreateIncomingCallNotification(Context context, string message)
        {
            // do not add action switch
            var intent = new Intent(context.ApplicationContext, typeof(IncomingCallScreen));
            // The action takes part in intent matching, so this PendingIntent stays separate from
            // any actionless intent for the same screen, even with request code 0.
            intent.SetAction("IncomingCallAction");
            // SingleTop delivers the intent to an IncomingCallScreen already on top of the stack
            // instead of creating a second instance.
            intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.NewTask);
            var pendingIntent = PendingIntent.GetActivity(context.ApplicationContext, 0 /* no request code */, intent, PendingIntentFlags.UpdateCurrent);

            CreateIncomingCallChannel(context);

            // The sound is the raw resource named ringtone in this package. The incoming-call
            // channel uses the same URI, so devices before and after O ring alike.
            global::Android.Net.Uri alarmSound = global::Android.Net.Uri.Parse($"android.resource://{context.PackageName}/raw/ringtone");
            var notification = new NotificationCompat.Builder(context, NotificationGroups.Channel.IncomingCall)
                .SetContentTitle(context.GetString(Resource.String.incoming_call_screen_title))
                .SetContentText(message)
                .SetContentIntent(pendingIntent)
                .SetPriority(NotificationCompat.PriorityMax)
                .SetBadgeIconType(NotificationCompat.BadgeIconSmall)
                .SetSmallIcon(Resource.Drawable.ic_incoming_call_notification)
                .SetCategory(NotificationCompat.CategoryCall)
                .SetVibrate(DefaultVibratePattern)
                .SetSound(alarmSound)
                .SetAutoCancel(true)
                .Build();
            // Insistent repeats the sound until the notification is cancelled or the notification
            // shade is opened. The flag is OR-ed in, so the auto-cancel flag set by the builder
            // remains.
            notification.Flags |= NotificationFlags.Insistent;

            return notification;
        }

        public static Notification CreateVideoCallInProgressNotification(Context context)
        {
            var screenType = typeof(InterpreterVideoCallScreen);
            return CreateCallInProgressNotification(context, screenType);
        }

        public static Notification CreateVoiceCallInProgressNotification(Context context)
        {
            var screenType = typeof(InterpreterVoiceCallScreen);
            return CreateCallInProgressNotification(context, screenType);
        }

        private static Notification CreateCallInProgressNotification(Context context, Type screenType)
        {
            // Uses the passed context rather than ApplicationContext, and adds only NewTask.
            var intent = new Intent(context, screenType);
            intent.AddFlags(ActivityFlags.NewTask);
            // Both call screens use request code 0, but their intents target different classes, so
            // each keeps its own PendingIntent.
            var pendingIntent = PendingIntent.GetActivity(context, 0 /* no request code */, intent, PendingIntentFlags.UpdateCurrent);

            CreateCallChannel(context);

            // There is no auto-cancel, sound or vibration, so tapping opens the call screen and
            // leaves the notification showing.
            var notification = new NotificationCompat.Builder(context, NotificationGroups.Channel.Call)
                .SetContentTitle(context.GetString(Resource.String.generic_call_in_progress))
                .SetContentText(context.GetString(Resource.String.generic_in_ongoing_call_state))
                .SetSmallIcon(Resource.Drawable.ic_incoming_call_notification)
                .SetPriority(NotificationCompat.PriorityHigh)
                .SetContentIntent(pendingIntent)
                .SetCategory(NotificationCompat.CategoryCall)
                .Build();
            return notification;
        }

        public static void CreateOtherChannel(Context context)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var name = context.GetString(Resource.String.notifications_other_channel_name);
                var description = context.GetString(Resource.String.notifications_other_channel_description);
                // Default importance; Public visibility shows the full content on the lock screen.
                var channel = new NotificationChannel(NotificationGroups.Channel.Other, name, NotificationImportance.Default)
                {
                    Description = description,
                    LockscreenVisibility = NotificationVisibility.Public
                };
                var alarmSound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                channel.SetSound(alarmSound, null);
                channel.SetVibrationPattern(DefaultVibratePattern);
                channel.EnableVibration(true);

                var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                notificationManager.CreateNotificationChannel(channel);
            }
        }

        public static void CreateAppointmentsChannel(Context context)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var name = context.GetString(Resource.String.notifications_appointment_channel_name);
                var description = context.GetString(Resource.String.notifications_appointment_channel_description);
                // Max importance matches the PriorityMax used by both appointment builders.
                var channel = new NotificationChannel(NotificationGroups.Channel.Appointment, name, NotificationImportance.Max)
                {
                    Description = description,
                    LockscreenVisibility = NotificationVisibility.Public
                };
                var alarmSound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                channel.SetSound(alarmSound, null);
                channel.SetVibrationPattern(DefaultVibratePattern);
                channel.EnableVibration(true);

                var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                notificationManager.CreateNotificationChannel(channel);
            }
        }

        public static void CreateIncomingCallChannel(Context context)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var name = context.GetString(Resource.String.notifications_incoming_call_channel_name);
                var description = context.GetString(Resource.String.notifications_incoming_call_channel_description);
                var channel = new NotificationChannel(NotificationGroups.Channel.IncomingCall, name, NotificationImportance.Max)
                {
                    Description = description,
                    LockscreenVisibility = NotificationVisibility.Public,
                };
                // Same ringtone URI as the incoming-call builder, so the channel and the builder
                // agree.
                var alarmSound = global::Android.Net.Uri.Parse($"android.resource://{context.PackageName}/raw/ringtone");
                channel.SetSound(alarmSound, null);
                channel.SetVibrationPattern(DefaultVibratePattern);
                channel.EnableVibration(true);

                var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                notificationManager.CreateNotificationChannel(channel);
            }
        }

        public static void CreateCallChannel(Context context)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                var name = context.GetString(Resource.String.notifications_call_channel_name);
                var description = context.GetString(Resource.String.notifications_call_channel_description);
                // Unlike the other channels, no sound or vibration is configured here.
                var channel = new NotificationChannel(NotificationGroups.Channel.Call, name, NotificationImportance.High)
                {
                    Description = description,
                    LockscreenVisibility = NotificationVisibility.Public
                };

                var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                notificationManager.CreateNotificationChannel(channel);
            }
        }
    }

    /// <summary>
    /// The ID constants are notification ids. Posting a notification with an id that is already
    /// shown replaces it, so each kind of notification keeps a distinct value.
    /// </summary>
    public class NotificationGroups
    {
        public static class ID
        {
            public const int Background = 1007;
            public const int Call = 1008;
            public const int IncomingCall = 1010;
        }

        /// <summary>
        /// Once created, a channel persists under its id; changing a string here creates a new
        /// channel and leaves the old one with its settings.
        /// </summary>
        public static class Channel
        {
            public const string IncomingCall = "incoming_call_channel";
            public const string Call = "call_channel";
            public const string BackgroundConnection = "background_connection_channel";
            public const string Appointment = "appointment_channel";
            public const string Other = "other_channel";
        }
    }
}
