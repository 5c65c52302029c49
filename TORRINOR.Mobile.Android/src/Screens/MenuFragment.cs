/*
 * Hosts the navigation drawer. It takes the menu from the hosting context when that context
 * implements IMenuDataProvider, and rebuilds the list adapter whenever the menu raises Changed
 * while the fragment is started. A tapped entry is reported through ItemSelected only after the
 * drawer has finished closing. The drawer layout is made invisible on resume and after each close;
 * Open makes it visible, refreshes the version text and logo, and slides it in. The logo is loaded
 * asynchronously and upscaled to a minimum height.
 */
using System;

using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Models;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Screens.Interpreter;

namespace TORRINOR.Mobile.Android.Screens
{
    public class MenuFragment : Fragment
    {
        public event Action<MenuItem> ItemSelected;

        private Menu _menuData;
        private DrawerLayout _drawerLayout;
        private ListView _listView;
        private MenuItem _selectedItem;

        private AppCompatImageView _logo;
        private AppCompatTextView _tvVersion;

        private NavigationViewModel _viewModel;
        public NavigationViewModel ViewModel
        {
            // Creates a model from ModelFactory on first read when none was supplied through the
            // constructor or setter.
            get => _viewModel ?? (_viewModel = ModelFactory.Create<NavigationViewModel>());
            set => _viewModel = value;
        }

        public MenuFragment()
        {
        }

        public MenuFragment(NavigationViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// Used by the Android runtime binding when it wraps an existing Java instance.
        /// </summary>
        public MenuFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
         
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.UI_Menu, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            _drawerLayout = view.FindViewById<DrawerLayout>(Resource.Id.lyt_root);
            // Translucent black scrim behind the open drawer.
            _drawerLayout.SetScrimColor(0x30000000);
            _drawerLayout.DrawerClosed += OnDrawerClosed;

            _logo = view.FindViewById<AppCompatImageView>(Resource.Id.img_logo_area);
            LoadLogoImage();
            
            _listView = view.FindViewById<ListView>(Resource.Id.lst_menu_items);
            _listView.ItemClick += OnItemClick;
              
            _tvVersion = view.FindViewById<AppCompatTextView>(Resource.Id.tv_version);
        }

        public override void OnStart()
        {
            base.OnStart();

            // Without a provider the menu stays unbound and nothing is subscribed.
            var menuDataProvider = Context as IMenuDataProvider;
            if (menuDataProvider == null)
            {
                return;
            }

            _menuData = menuDataProvider.MenuData;
            if (_menuData != null)
            {
                _menuData.Changed += OnMenuChanged;
                // Renders the current items at once, since Changed only fires on later changes.
                OnMenuChanged(_menuData);
            }
        }

        public override void OnStop()
        {
            if (_menuData != null)
            {
                // Paired with the subscription in OnStart so a stopped fragment does not rebuild
                // its list.
                _menuData.Changed -= OnMenuChanged;
            }

            base.OnStop();
        }

        private void OnMenuChanged(Menu menuData)
        {
            if (_listView != null)
            {
                // A new adapter is built on each change, from the menu's current visible items.
                _listView.Adapter = new MenuAdapter(Activity, menuData.Items);
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            SwitchDrawer(enabled: false);
        }

        private void SwitchDrawer(bool enabled)
        {
            if (_drawerLayout != null)
            {
                _drawerLayout.Visibility = enabled ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        public void Open()
        {
            if (ViewModel != null)
            {
                // _tvVersion is used without a null check, so Open must come after OnViewCreated.
                _tvVersion.Text = ViewModel.GetVersion();
            }

            LoadLogoImage();

            SwitchDrawer(enabled: true);
            _drawerLayout?.OpenDrawer(GravityCompat.Start);
        }

        public void Close()
        {
            _drawerLayout?.CloseDrawers();
        }
        
        private async void LoadLogoImage()
        {
            // The state is checked again after the await, since the fragment can be removed or
            // detached while the image loads.
            if (ViewModel == null || IsRemoving || IsDetached || !IsAdded)
            {
                return;
            }

            string filePath = ViewModel.AppearanceManager.GetBrandingMainLogoFilePath();

            Bitmap image;
            
            if (!string.IsNullOrEmpty(filePath))
            {
                Bitmap img = await Branding.LoadImageIfNeeded(filePath);
                image = img;
            }
            else
            {
                image = Branding.DefaultLogoImage;
            }

            if (IsRemoving || IsDetached || !IsAdded)
            {
                return;
            }

            // 44 dp converted to pixels, rounded up.
            int logoHeight = (int)System.Math.Ceiling(44f * Resources.DisplayMetrics.Density);

            // Only upscales: e.g. density 2 gives 88 px, so a 100×40 image gets ratio 2.2 and
            // becomes 220×88; taller images are used as they are.
            if (image.Height < logoHeight)
            {
                var ratio = (float)logoHeight / image.Height;
                image = Bitmap.CreateScaledBitmap(image, (int)System.Math.Ceiling(image.Width * ratio), logoHeight, true);
            }
            
            if (!IsRemoving && !IsDetached)
            {
                _logo.SetImageBitmap(image);
            }
        }
        
        #region Interaction with ListView

        private void OnItemClick(object sender, AdapterView.ItemClickEventArgs args)
        {
            // Position indexes the same Items array the adapter was built from; the item is only
            // remembered here and reported after the drawer closes.
            _selectedItem = _menuData.Items[args.Position];
            Close();
        }

        private void OnDrawerClosed(object sender, DrawerLayout.DrawerClosedEventArgs e)
        {
            SwitchDrawer(enabled: false);

            if (_selectedItem != null)
            {
                var item = _selectedItem;
                // Cleared before raising the event, so one tap raises ItemSelected at most once.
                _selectedItem = null;
                ItemSelected?.Invoke(item);
            }
        }
        #endregion
    }
}
