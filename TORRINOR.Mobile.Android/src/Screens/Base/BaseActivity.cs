/*
 * Gives every screen of the app shared startup and navigation behaviour. OnCreate fixes the screen
 * orientation from a boolean resource before the base activity is created. The OpenScreen
 * overloads hand the actual launch to the ScreenManager resolved from the IoC container, then
 * apply the requested enter and exit animations. AddToolbar installs a layout toolbar as the
 * support action bar, tinting its navigation icon and picking its background from explicit
 * resources or the Branding settings.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Widget;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Infrastructure.Common;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using System;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace TORRINOR.Mobile.Android.Screens.Base
{
    public abstract class BaseActivity : AppCompatActivity
    {
        public abstract string Tag { get; }

        /// <summary>
        /// Resolved from the IoC container on every access rather than cached in a field.
        /// </summary>
        protected ScreenManager ScreenManager => IoCHelper.Resolve<ScreenManager>();

        /// <summary>
        /// Subclasses return true to let a screen rotate freely on devices whose resources ask for
        /// portrait only.
        /// </summary>
        protected virtual bool OverridePortraitOnly => false;

        protected bool IsPortraitOnly => Resources.GetBoolean(Resource.Boolean.isPortraitOnly);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Runs before base.OnCreate so the orientation request is in place before the activity
            // builds its content.
            SetupScreenOrientation();

            base.OnCreate(savedInstanceState);
        }

        public void OpenScreen<A>(string extra, int resAnimIn, int resAnimOut) where A : Activity
        {
            ScreenManager.OpenScreen<A>(this, extra);
            // OverridePendingTransition only affects the activity start that was just requested,
            // so it must come immediately after the launch call.
            OverrideTransition(resAnimIn, resAnimOut);
        }

        public void OpenScreen<A>(Bundle bundle, int resAnimIn, int resAnimOut) where A : Activity
        {
            ScreenManager.OpenScreen<A>(this, bundle);
            OverrideTransition(resAnimIn, resAnimOut);
        }

        public void OpenScreen<A>(int resAnimIn, int resAnimOut) where A : Activity
        {
            ScreenManager.OpenScreen<A>(this);
            OverrideTransition(resAnimIn, resAnimOut);
        }

        /// <summary>
        /// This overload keeps the platform's default transition because it never calls
        /// OverrideTransition.
        /// </summary>
        public void OpenScreen<A>(Action<Intent> init) where A : Activity
        {
            ScreenManager.OpenScreen<A>(this, init);
        }

        public void OpenScreen<A>(Action<Intent> init, int resAnimIn, int resAnimOut) where A : Activity
        {
            ScreenManager.OpenScreen<A>(this, init);
            OverrideTransition(resAnimIn, resAnimOut);
        }

        public void AddToolbar(int toolbarId, int backgroundId = 0, int navigationIconId = 0)
        {
            var toolbar = FindViewById<Toolbar>(toolbarId);

            // The icon is only recoloured when the layout already gives the toolbar a navigation
            // icon. It is then replaced by navigationIconId, or by ic_back when that is 0, tinted
            // with the theme's textColorPrimary.
            if (toolbar.NavigationIcon != null)
            {
                var colors = Branding.GetColorsFromAttribute(this, Resource.Attribute.textColorPrimary);

                var iconResId = navigationIconId != 0 ? navigationIconId : Resource.Drawable.ic_back;
                var drawable = ContextCompat.GetDrawable(this, iconResId);

                toolbar.NavigationIcon = Branding.GetColored(drawable, colors);
            }

            // A non-zero backgroundId takes precedence over the Branding primary colour. When
            // neither applies, the background defined in the layout stays.
            if (backgroundId != 0)
            {
                toolbar.SetBackgroundResource(backgroundId);
            }
            else if (Branding.Enabled)
            {
                toolbar.SetBackgroundColor(Branding.PrimaryColor);
            }

            SetSupportActionBar(toolbar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            // Built-in title text is hidden, so screens show their title through their own views;
            // the four-argument overload fills a TextView with the title id.
            SupportActionBar.SetDisplayShowTitleEnabled(false);
        }

        protected void AddToolbar(int toolbarId, int backgroundId, int navigationIconId, int titleTextId)
        {
            var title = FindViewById<TextView>(Resource.Id.title);
            // A titleTextId of 0 clears the title text instead of loading a string.
            title.Text = titleTextId != 0 ? Resources.GetString(titleTextId) : null;

            AddToolbar(toolbarId, backgroundId, navigationIconId);
        }

        /// <summary>
        /// Resolves a theme attribute with resolveRefs set to true, so a chain of references is
        /// followed down to the final resource id.
        /// </summary>
        public int GetAttributeRef(int attrId)
        {
            TypedValue outValue = new TypedValue();
            Theme.ResolveAttribute(attrId, outValue, true);
            return outValue.ResourceId;
        }

        protected void OverrideTransition(int resAnimIn, int resAnimOut)
        {
            OverridePendingTransition(resAnimIn, resAnimOut);
        }

        private void SetupScreenOrientation()
        {
            // When isPortraitOnly is false, nothing is requested and the orientation set
            // elsewhere, such as the manifest, applies.
            if (IsPortraitOnly)
            {
                if (!OverridePortraitOnly)
                {
                    RequestedOrientation = ScreenOrientation.Portrait;
                }
                else
                {
                    RequestedOrientation = ScreenOrientation.FullUser;
                }
            }
        }
    }
}
