/*
 * Builds Intents for the app's screens from one Context and wraps each in an ILauncher, so
 * building a navigation and starting it are separate steps. From binds the context, each To method
 * returns a launcher, and Go runs initial setup and skin application before StartActivity. Screens
 * reached from a non-Activity context get NewTask, which Android requires when starting an
 * activity outside an activity.
 */
using System;
using Android.Content;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Screens.Appointment;
using TORRINOR.Mobile.Android.Screens.Calls;

namespace TORRINOR.Mobile.Android.Platform
{
    [Obsolete]
    public class Transition:Java.Lang.Object
    {
        private Context _context;

        /// <summary>
        /// This factory is the only place _context is set; a null context throws at once rather
        /// than at Go.
        /// </summary>
        public static Transition From(Context context)
        {
            if(context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var transition = new Transition();
            transition._context = context;

            return transition;
        }

        public ILauncher ToAppointmentInfo(int appointmentId)
        {
            var intent = new Intent(_context, typeof(AppointmentInfoScreen));
            // ResetTaskIfNeeded with ReorderToFront brings an existing instance of the screen
            // forward instead of stacking a new one.
            var flags = ActivityFlags.ResetTaskIfNeeded | ActivityFlags.ReorderToFront;
            if (!(_context is global::Android.App.Activity))
            {
                flags |= ActivityFlags.NewTask;
            }

            intent.AddFlags(flags);

            // The screen receives the id in the extra keyed "appointment_id".
            intent.PutExtra("appointment_id", appointmentId);

            return new ActivityLaucher(_context, intent);
        }

        public ILauncher ToCallLogs()
        {
            var intent = new Intent(_context, typeof(AllCallsScreen));
            var flags = ActivityFlags.ResetTaskIfNeeded | ActivityFlags.ReorderToFront;
            if (!(_context is global::Android.App.Activity))
            {
                flags |= ActivityFlags.NewTask;
            }
            intent.AddFlags(flags);

            return new ActivityLaucher(_context, intent);
        }

        public ILauncher ToMainLauncher()
        {
            // Starts whatever activity the package declares as its launcher, in a new task.
            var intent = _context.PackageManager.GetLaunchIntentForPackage(_context.PackageName);
            intent.AddFlags(ActivityFlags.NewTask);
            intent.AddCategory(Intent.CategoryLauncher);

            return new ActivityLaucher(_context, intent);
        }
    }

    /// <summary>
    /// An ILauncher whose Go does nothing.
    /// </summary>
    class EmptyLauncher : Java.Lang.Object, ILauncher
    {
        public void Go()
        {
            //do nothing here
        }
    }

    class ActivityLaucher : Java.Lang.Object, ILauncher
    {
        private readonly Context _context;
        private readonly Intent _intent;

        public ActivityLaucher(Context context, Intent intent)
        {
            _context = context ?? throw new ArgumentNullException(nameof(context));
            _intent = intent ?? throw new ArgumentNullException(nameof(intent));
        }

        public void Go()
        {
            // Setup and skin run on the same context before StartActivity, so the target screen
            // starts after both.
            Initialization.InitialSetup(_context);
            Branding.ApplySkinIfNeeded(_context);
            _context.StartActivity(_intent);
        }
    }
}
