/*
 * Wraps Android's runtime permission flow for the camera and microphone needed for calls, and for
 * external-storage read and write; it also checks Google Play Services. Each request method
 * returns true only when both permissions in its pair are already granted. Otherwise it asks for
 * them, first showing an indefinite Snackbar with an OK action when the system says a rationale is
 * due, and returns false. The user's answer arrives later in the activity or fragment callback,
 * where OnRequestPermissionsResult turns it into yes or no and uses the request codes declared
 * here to tell the two flows apart.
 */
using Android;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Activity = Android.App.Activity;

namespace TORRINOR.Mobile.Android.Platform
{
    public static class PermissionCheckManager
    {
        /// <summary>
        /// The codes must stay distinct, because they come back unchanged in the result callback
        /// and are the only way to tell the flows apart.
        /// </summary>
        public const int CallPermissionsRequestCode = 1;
        public const int ExternalStoragePermissionRequestCode = 2;

        public static bool OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == CallPermissionsRequestCode)
            {
                // Only exactly two grants pass. [Granted, Denied], when the microphone is refused,
                // gives false, and so does an empty array, which Android delivers when a request
                // is interrupted. Unknown request codes fall through to false.
                if (grantResults.Length == 2 && grantResults[0] == Permission.Granted && grantResults[1] == Permission.Granted)
                {
                    return true;
                }
            }
            else if (requestCode == ExternalStoragePermissionRequestCode)
            {
                if (grantResults.Length == 2 && grantResults[0] == Permission.Granted && grantResults[1] == Permission.Granted)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool RequestExternalStoragePermissionsIfNeeded(Context context, Activity activity)
        {
            var checkReadFilePermission = ContextCompat.CheckSelfPermission(context, Manifest.Permission.ReadExternalStorage);
            var checkWriteFilePermissions = ContextCompat.CheckSelfPermission(context, Manifest.Permission.WriteExternalStorage);

            // When both permissions are already granted, no prompt or Snackbar appears.
            if (checkReadFilePermission == Permission.Granted && checkWriteFilePermissions == Permission.Granted)
            {
                return true;
            }
            var requiredPermissions = new string[] { Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage };

            // A rationale is due when the user denied a permission earlier without choosing never
            // to be asked again; either permission being in that state is enough to show the
            // message.
            if (ActivityCompat.ShouldShowRequestPermissionRationale(activity, Manifest.Permission.ReadExternalStorage) ||
                ActivityCompat.ShouldShowRequestPermissionRationale(activity, Manifest.Permission.WriteExternalStorage))
            {
                // android.R.id.content is the activity's content root; without it, the request
                // goes out with no explanation shown.
                var view = activity.FindViewById(global::Android.Resource.Id.Content);
                if (view != null)
                {
                    // An indefinite Snackbar stays until dismissed, and the permission request is
                    // sent only when OK is tapped.
                    Snackbar.Make(view, "Need External Storage permissions to download files", BaseTransientBottomBar.LengthIndefinite)
                        .SetAction("OK", v => ActivityCompat.RequestPermissions(activity, requiredPermissions, ExternalStoragePermissionRequestCode))
                        .Show();
                }
                else
                {
                    ActivityCompat.RequestPermissions(activity, requiredPermissions, ExternalStoragePermissionRequestCode);
                }
            }
            else
            {
                ActivityCompat.RequestPermissions(activity, requiredPermissions, ExternalStoragePermissionRequestCode);
            }

            // False means a request was started or is waiting on the Snackbar, not that permission
            // was denied.
            return false;
        }

        // overload for activity
        public static bool RequestCallPermissionsIfNeeded(Context context, Activity activity)
        {
            var checkCameraPermission = ContextCompat.CheckSelfPermission(context, Manifest.Permission.Camera);
            var checkRecordAudioPermissions = ContextCompat.CheckSelfPermission(context, Manifest.Permission.RecordAudio);

            if (checkCameraPermission == Permission.Granted && checkRecordAudioPermissions == Permission.Granted)
            {
                return true;
            }
            var requiredPermissions = new string[] { Manifest.Permission.Camera, Manifest.Permission.RecordAudio };

            if (ActivityCompat.ShouldShowRequestPermissionRationale(activity, Manifest.Permission.Camera) ||
                ActivityCompat.ShouldShowRequestPermissionRationale(activity, Manifest.Permission.RecordAudio))
            {
                var view = activity.FindViewById(global::Android.Resource.Id.Content);
                if (view != null)
                {
                    Snackbar.Make(view, "Need Camera and Microphone permissions to call", BaseTransientBottomBar.LengthIndefinite)
                        .SetAction("OK", v => ActivityCompat.RequestPermissions(activity, requiredPermissions, CallPermissionsRequestCode))
                        .Show();
                }
                else
                {
                    ActivityCompat.RequestPermissions(activity, requiredPermissions, CallPermissionsRequestCode);
                }
            }
            else
            {
                ActivityCompat.RequestPermissions(activity, requiredPermissions, CallPermissionsRequestCode);
            }

            return false;
        }

        //overload for fragment
        public static bool RequestCallPermissionsIfNeeded(Context context, Fragment fragment)
        {
            // This overload calls Fragment.RequestPermissions, which routes the answer to the
            // fragment's own result callback rather than the host activity's.
            var checkCameraPermission = ContextCompat.CheckSelfPermission(context, Manifest.Permission.Camera);
            var checkRecordAudioPermissions = ContextCompat.CheckSelfPermission(context, Manifest.Permission.RecordAudio);

            if (checkCameraPermission == Permission.Granted && checkRecordAudioPermissions == Permission.Granted)
            {
                return true;
            }

            var requiredPermissions = new string[] { Manifest.Permission.Camera, Manifest.Permission.RecordAudio };

            if (fragment.ShouldShowRequestPermissionRationale(Manifest.Permission.Camera) ||
                fragment.ShouldShowRequestPermissionRationale(Manifest.Permission.RecordAudio))
            {
                // The fragment's View is null before its view is created or after it is destroyed;
                // in that case the request goes out without the Snackbar.
                if (fragment.View != null)
                {
                    Snackbar.Make(fragment.View, "Need Camera and Microphone permissions to call", BaseTransientBottomBar.LengthIndefinite)
                        .SetAction("OK", v => fragment.RequestPermissions(requiredPermissions, CallPermissionsRequestCode))
                        .Show();
                }
                else
                {
                    fragment.RequestPermissions(requiredPermissions, CallPermissionsRequestCode);
                }
            }
            else
            {
                fragment.RequestPermissions(requiredPermissions, CallPermissionsRequestCode);
            }

            return false;
        }

        public static bool CheckPlayServices(Activity activity)
        {
            GoogleApiAvailability apiAvailability = GoogleApiAvailability.Instance;
            int resultCode = apiAvailability.IsGooglePlayServicesAvailable(activity);
            // Any result other than Success returns false.
            if (resultCode != ConnectionResult.Success)
            {
                // Only user-resolvable errors show a dialog, with request code 0; GetErrorDialog
                // may return null, hence the null-conditional Show. Other errors return false with
                // nothing shown.
                if (apiAvailability.IsUserResolvableError(resultCode))
                {
                    // Show an error dialog that allows the user to update the apk
                    apiAvailability.GetErrorDialog(activity, resultCode, 0)?.Show();
                }

                return false;
            }

            return true;
        }
    }
}
