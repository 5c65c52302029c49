/*
 * Keeps the user-signed-in flag in the app's private shared preferences. Init must run before the
 * property is read or written, because until then Preferences is null.
 */
using System;
using Android.Content;
using Android.Runtime;

namespace TORRINOR.Mobile.Android.Platform
{
    public class SettingsManager : Java.Lang.Object
    {
        static ISharedPreferences Preferences;

        public static void Init(Context context)
        {
            // The file name is the package name plus "_preferences", opened private to this app.
            Preferences = context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
        }

        #region UserSignedIn setting

        private const string UserSignedInParam = "user_signed_in";
        public static bool UserSignedIn
        {
            // A missing key reads as true.
            get => Preferences.GetBoolean(UserSignedInParam, true);
            set
            {
                var edit = Preferences.Edit();
                edit.PutBoolean(UserSignedInParam, value);
                // Apply updates the in-memory preferences at once and writes to disk in the
                // background, reporting no failure.
                edit.Apply();
            }
        }

        #endregion
    }
}
