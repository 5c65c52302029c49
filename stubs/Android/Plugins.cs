// Stand-in for Plugin.CurrentActivity and Plugin.Permissions: the current activity is the one in
// front (AndroidHost); permission results need no handling (all are granted).
using System;
using Android.App;
using Android.Content.PM;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        void Init(Application application);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new Implementation();

        sealed class Implementation : ICurrentActivity
        {
            public void Init(Application application) { }
        }
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}
