using System;
using System.Linq;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps;
using TORRINOR.Mobile.UIController.Models.Appointment;
using Android;
using Android.Graphics;
using Android.Gms.Maps.Model;
using Android.Net;
using Android.Content;
using Android.Content.PM;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Android.Screens.Appointment.Interfaces;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using Uri = Android.Net.Uri;

namespace TORRINOR.Mobile.Android.Screens.Appointment
{
    public class AppointmentInfoGeneralFragment : Fragment, IOnMapReadyCallback, IRefreshable
    {
        /// <summary>
        /// Map zoom level, used both for the camera and as the z parameter of the external maps
        /// URI.
        /// </summary>
        private const float DefaultZoom = 13;

        private TextView _actionLabel;
        private TextView _address;
        private MapView _mapView;

        /// <summary>
        /// Stays null until OnMapReady runs, and RefreshMap does nothing until then.
        /// </summary>
        private GoogleMap _googleMap;
        /// <summary>
        /// Holds the one overlay currently drawn, either this marker or the circle below, so the
        /// next refresh can remove it before adding another.
        /// </summary>
        private Marker _marker;
        private Circle _circle;
        public AppointmentInfoGeneralViewModel ViewModel { get; private set; }

        /// <summary>
        /// OnAttach runs before OnCreateView, so the Refresh call there already has a view model.
        /// If the context does not implement the provider interface, ViewModel stays null and
        /// Refresh returns without filling anything.
        /// </summary>
        public override void OnAttach(Context context)
        {
            base.OnAttach(context);

            var attachedParent = context as IAppointmentInfoViewModelProvider;
            if (attachedParent != null)
            {
                var appointmentInfoViewModel = attachedParent.GetAppointmentInfoViewModel();
                if (appointmentInfoViewModel != null)
                {
                    ViewModel = appointmentInfoViewModel.GeneralViewModel;
                }
            }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            var attachedParent = Activity as IAppointmentInfoViewModelProvider;
            if (attachedParent != null)
            {
                var appointmentInfoViewModel = attachedParent.GetAppointmentInfoViewModel();
                if (appointmentInfoViewModel != null)
                {
                    ViewModel = appointmentInfoViewModel.GeneralViewModel;
                }
            }            
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.AppointmentInfoGeneralFragmentLayout, container, false);

            _actionLabel = view.FindViewById<TextView>(Resource.Id.actionLabel);
            _address = view.FindViewById<TextView>(Resource.Id.address);
            _address.Click += OnAddressClick;

            _mapView = view.FindViewById<MapView>(Resource.Id.map_view);
            // A MapView needs the host's lifecycle calls forwarded by hand, which is why OnResume,
            // OnPause, OnDestroy and OnLowMemory below pass them on.
            _mapView.OnCreate(savedInstanceState);
            _mapView.OnResume();

            // Needed to display the map
            try
            {
                MapsInitializer.Initialize(Context.ApplicationContext);
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }

            // Get the view_map asynchronously
            _mapView.GetMapAsync(this);

            // This fills the text at once. The map overlay waits for OnMapReady unless the map is
            // already available.
            Refresh();

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            _mapView.OnResume();
        }

        public override void OnPause()
        {
            base.OnPause();
            _mapView.OnPause();
        }

        public override void OnDetach()
        {
            base.OnDetach();

            ViewModel = null;
        }

        public override void OnDestroy()
        {
            // ViewModel is cleared before the map is destroyed, so any later RefreshMap call hits
            // its null guard.
            ViewModel = null;

            base.OnDestroy();
            _mapView.OnDestroy();
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
            _mapView.OnLowMemory();
        }

        public void Refresh()
        {
            if (ViewModel == null) return;

            // RefreshMap may replace this label with the address when the map is not shown.
            _actionLabel.Text = Resources.GetString(Resource.String.meeting_location);
            _address.Text = ViewModel.Address;

            RefreshMap();
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            _googleMap = googleMap;

            RefreshMap();
        }

        private void RefreshMap()
        {
            // Either the map or the views may still be missing, depending on which caller runs
            // first, so nothing is drawn until all of them exist.
            if(_googleMap == null || ViewModel == null || _mapView == null || _actionLabel == null || _address == null)
            {
                return;
            }

            if (ViewModel.ShowMap)
            {
                _mapView.Visibility = ViewStates.Visible;
                _address.Visibility = ViewStates.Visible;
                _actionLabel.Text = Resources.GetString(Resource.String.meeting_location);

                // Clearing the previous overlay stops repeated refreshes from stacking markers and
                // circles on the map.
                if (_marker != null)
                {
                    _marker.Remove();
                    _marker = null;
                }

                if (_circle != null)
                {
                    _circle.Remove();
                    _circle = null;
                }               

                if (ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.Location))
                {
                    var position = new LatLng(ViewModel.ObfuscatedLatitude, ViewModel.ObfuscatedLongitude);

                    var circleOptions = new CircleOptions().InvokeCenter(position).InvokeRadius(1600).InvokeStrokeColor(new Color(80, 80, 80, 40)).InvokeStrokeWidth(2).InvokeFillColor(new Color(0, 0, 0, 40));
                    _circle = _googleMap.AddCircle(circleOptions);

                    FocuseMap(position);
                }
                else
                {
                    var position = new LatLng(ViewModel.Latitude, ViewModel.Longitude);

                    var markerOptions = new MarkerOptions();
                    markerOptions.SetPosition(position);
                    markerOptions.SetTitle(ViewModel.MarkerTitle);
                    markerOptions.SetSnippet(ViewModel.Address);

                    _marker = _googleMap.AddMarker(markerOptions);

                    FocuseMap(position);
                }
            }
            else
            {
                // Invisible rather than Gone keeps the layout space. The address then moves into
                // the action label.
                _mapView.Visibility = ViewStates.Invisible;
                _address.Visibility = ViewStates.Invisible;

                _actionLabel.Text = ViewModel.Address;
            }
        }

        private void FocuseMap(LatLng position)
        {
            CameraUpdate cameraUpdate = CameraUpdateFactory.NewLatLngZoom(position, DefaultZoom);
            _googleMap.MoveCamera(cameraUpdate);
        }

        /// <summary>
        /// GetApplicationInfo throws NameNotFoundException when the package is absent, so reaching
        /// the return means it is installed. The returned info is not read.
        /// </summary>
        private bool IsGoogleMapsInstalled(Context context)
        {
            try
            {
                var info = context.PackageManager.GetApplicationInfo("com.google.android.apps.maps", 0);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }

        private void OnAddressClick(object sender, EventArgs e)
        {
            if(ViewModel == null)
            {
                return;
            }

            // Taps do nothing while the map is hidden, just as the map itself is not drawn then.
            if (!ViewModel.ShowMap)
            {
                return;
            }

            // intent to open google maps

            float zoom = DefaultZoom;

            // The same privacy rule as the map applies here, so an external app is given the
            // approximate coordinates whenever the on-screen map shows the circle. The numbers
            // keep a dot as decimal separator whatever the device's locale.
            var resultPosition = ViewModel.HiddenPrivacyProperties.Any(x => x == AppointmentPrivacyPropertyEnum.Location)
                ? FormattableString.Invariant($"{ViewModel.ObfuscatedLatitude},{ViewModel.ObfuscatedLongitude}")
                : FormattableString.Invariant($"{ViewModel.Latitude},{ViewModel.Longitude}");

            string address = ViewModel.Address;

            // For example, "48.1,11.5" with the address "Main St" becomes the encoded q value
            // "48.1,11.5(Main St)". The text in parentheses is the label for that point.
            var named_loc = Uri.Encode(resultPosition + "(" + address + ")");

            var isGoogleMapsInstalled = IsGoogleMapsInstalled(this.Context);

            // A geo URI is sent to the Google Maps package when it is installed. Otherwise an http
            // maps URL goes to whatever app handles it, such as a browser. A zoom of 13 is written
            // as "13".
            Uri gmmIntentUri = isGoogleMapsInstalled
                ? Uri.Parse($"geo:0,0?z={zoom}&q={named_loc}")
                : Uri.Parse($"http://maps.google.com/maps?z={zoom}&q={named_loc}");

            var mapIntent = new Intent(Intent.ActionView, gmmIntentUri);

            if (isGoogleMapsInstalled)
            {
                mapIntent.SetPackage("com.google.android.apps.maps");
            }

            // ResolveActivity returns null when no app can handle the intent. The tap is then
            // ignored, rather than StartActivity throwing ActivityNotFoundException.
            if (mapIntent.ResolveActivity(Context.PackageManager) != null)
            {
                StartActivity(mapIntent);
            }
        }
    }
}
