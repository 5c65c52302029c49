// Stand-in for Google Play services (Android.Gms): services are available; the map view takes markers
// and circles and draws nothing; a Task carries its result to await.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>
        /// Every context is told Play services are present here, whereas Android checks the device
        /// and can report them missing or outdated.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        public bool IsUserResolvableError(int errorCode) => false;
        public Dialog GetErrorDialog(Activity activity, int errorCode, int requestCode) => null;
    }
}

namespace Android.Gms.Tasks
{
    public class Task : Java.Lang.Object
    {
        internal Task(Java.Lang.Object result) { Result = result; }

        public Java.Lang.Object Result { get; }
    }
}

namespace Android.Gms.Extensions
{
    public static class TasksExtensions
    {
        /// <summary>
        /// The result is returned at once, and a failure is never raised, unlike the Android task,
        /// which completes later and faults on failure.
        /// </summary>
        public static System.Threading.Tasks.Task<TResult> AsAsync<TResult>(this Android.Gms.Tasks.Task task) where TResult : class, IJavaObject =>
            System.Threading.Tasks.Task.FromResult(task.Result as TResult);
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public MarkerOptions SetPosition(LatLng position) => this;
        public MarkerOptions SetTitle(string title) => this;
        public MarkerOptions SetSnippet(string snippet) => this;
    }

    public class Marker : Java.Lang.Object
    {
        public void Remove() { }
    }

    public class CircleOptions : Java.Lang.Object
    {
        public CircleOptions InvokeCenter(LatLng center) => this;
        public CircleOptions InvokeRadius(double radius) => this;
        public CircleOptions InvokeStrokeColor(int color) => this;
        public CircleOptions InvokeStrokeWidth(float width) => this;
        public CircleOptions InvokeFillColor(int color) => this;
    }

    public class Circle : Java.Lang.Object
    {
        public void Remove() { }
    }
}

namespace Android.Gms.Maps
{
    using Android.Gms.Maps.Model;

    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class GoogleMap : Java.Lang.Object
    {
        public Marker AddMarker(MarkerOptions options) => new Marker();
        public Circle AddCircle(CircleOptions options) => new Circle();

        public void MoveCamera(CameraUpdate update) { }
    }

    public class CameraUpdate : Java.Lang.Object
    {
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate();
    }

    public static class MapsInitializer
    {
        public static int Initialize(Context context) => 0;
    }

    /// <summary>A map view: GetMapAsync hands over its map on the UI thread.</summary>
    public class MapView : FrameLayout
    {
        readonly GoogleMap map = new GoogleMap();
        public MapView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void GetMapAsync(IOnMapReadyCallback callback) => Post(() => callback.OnMapReady(map));
        public void OnCreate(Bundle savedInstanceState) { }
        public void OnResume() { }
        public void OnPause() { }
        public void OnDestroy() { }
        public void OnLowMemory() { }
    }
}
