// Stand-in for Android.Support.V7.App (AppCompat): AppCompatActivity with its support action bar
// (a plain holder of its settings) and the AppCompat AlertDialog, which behaves as Android.App's.
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;

namespace Android.Support.V7.App
{
    public class AppCompatActivity : FragmentActivity
    {
        public AppCompatActivity() { }

        public ActionBar SupportActionBar { get; private set; }

        /// <summary>
        /// The toolbar is ignored and the returned bar's setters do nothing, unlike AppCompat,
        /// which makes the toolbar act as the action bar.
        /// </summary>
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) => SupportActionBar = new ActionBar();

        /// <summary>Up goes back to the [Activity(ParentActivity)] when the screen names one.</summary>
        public virtual bool OnSupportNavigateUp()
        {
            if ((Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute)) as ActivityAttribute)?.ParentActivity == null)
                return false;
            Finish();
            return true;
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
        public void SetDisplayShowHomeEnabled(bool showHome) { }
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
        public void SetDisplayShowCustomEnabled(bool showCustom) { }
        public void SetHomeAsUpIndicator(int resId) { }
    }

    public class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context, int theme) : base(context, theme) { }
    }

    public class AppCompatDialogFragment : DialogFragment
    {
        public AppCompatDialogFragment() { }
        protected AppCompatDialogFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState) => new AppCompatDialog(Context, Theme);
    }

    public class AlertDialog : Android.App.AlertDialog
    {
        AlertDialog(Context context) : base(context) { }
    }
}
