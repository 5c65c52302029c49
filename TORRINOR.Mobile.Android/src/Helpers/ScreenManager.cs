/*
 * Starts activities by type through intents, optionally adding a string under "data" or a Bundle
 * under "dataBundle", and remembers which activity type is the main screen. Every public overload
 * goes through the private OpenScreen, which builds the intent, lets a callback fill it, and
 * starts it from the given context.
 */
using Android.App;
using Android.Content;
using Android.OS;
using System;

namespace TORRINOR.Mobile.Android.Helpers
{
    public class ScreenManager
    {
        /// <summary>
        /// The receiving activity must read its extras with these same keys.
        /// </summary>
        public const string StringDataKey = "data";
        public const string BundleDataKey = "dataBundle";

        /// <summary>
        /// Stays null until SetMain is called; until then OpenMainScreen does nothing and
        /// IsMainScreen returns false.
        /// </summary>
        private Type _mainScreenType;
        public Type MainScreenType => _mainScreenType;

        public void OpenScreen<T>(Context sender) where T : Activity
        {
            OpenScreen(sender, typeof(T));
        }

        public void OpenScreen<T>(Context sender, string data) where T : Activity
        {
            OpenScreen(sender, typeof(T), (intent) =>
            {
                // A null string or bundle adds no extra, so the target sees the key as missing.
                if (data != null)
                {
                    intent.PutExtra(StringDataKey, data);
                }
            });
        }

        public void OpenScreen<T>(Context sender, Bundle data) where T : Activity
        {
            OpenScreen(sender, typeof(T), (intent) =>
            {
                if (data != null)
                {
                    intent.PutExtra(BundleDataKey, data);
                }
            });
        }

        public void OpenScreen<T>(Context sender, Action<Intent> init) where T : Activity
        {
            OpenScreen(sender, typeof(T), init);
        }

        public void SetMain<T>() where T : Activity
        {
            _mainScreenType = typeof(T);
        }

        public void OpenMainScreen(Context sender)
        {
            if (_mainScreenType != null)
            {
                OpenScreen(sender, _mainScreenType);
            }
        }

        public bool IsMainScreen(Activity screen)
        {
            // Compares the exact runtime type, so a subclass of the main screen does not count as
            // the main screen.
            return screen.GetType() == _mainScreenType;
        }

        private void OpenScreen(Context sender, Type screenType, Action<Intent> init = null)
        {
            var intent = new Intent(sender, screenType);
            init?.Invoke(intent);
            // sender must be able to start activities; a non-activity context would need NewTask
            // on the intent, which is not added here.
            sender.StartActivity(intent);
        }
    }
}
