/*
 * Holds app-wide branding state: colors read from the current Android theme, lock-state colors,
 * and a cache of brand logo bitmaps keyed by file path. Init must run first. It stores the skin
 * id, reads the lock colors and the default logo, creates the cache and starts loading the sign-in
 * and main logos. It then subscribes to MediaStorage so later changes to cached paths replace
 * those logos and raise ImageChanged. ApplySkin, usually reached through ApplySkinIfNeeded,
 * applies the brand style to the context's theme when branding is enabled and then reads every
 * theme color, so the color properties are meaningful only after it has run. The remaining helpers
 * tint drawables and views.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Widget;
using TORRINOR.Mobile.Common;
using Xamarin.Essentials;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Theming;
using FFImageLoading.Views.Builder;
using FFImageLoading.Drawables;
using FFImageLoading;
using Android.Support.V4.View;
using DrawableCompat = Android.Support.V4.Graphics.Drawable.DrawableCompat;

namespace TORRINOR.Mobile.Android.Helpers
{
    public class Branding
    {
        #region Static Properties

        /// <summary>
        /// ApplySkin sets this on its first call, and ApplySkinIfNeeded checks it, so the skin is
        /// applied once unless the field is reset or ApplySkin is called directly.
        /// </summary>
        public static bool _isSkinApplied = false;

        /// <summary>
        /// Only paths already in this map are updated by TryChangeLogo, so a logo has to be loaded
        /// once before later changes to its file are tracked.
        /// </summary>
        private static Dictionary<string, Bitmap> _brandImages;

        private static Bitmap _defaultImage;

        /// <summary>
        /// Reads the setting on every access, so ApplySkin sees whatever value is current when it
        /// runs.
        /// </summary>
        public static bool Enabled => ApplicationSettings.IsBrandingEnabled;
        public static int SkinId { get; set; }

        public static string IcSearchFileName { get; private set; }

        public static Color PrimaryColor { get; private set; }
        public static Color PrimaryLightColor { get; private set; }
        public static Color PrimaryDarkColor { get; private set; }

        public static Color SecondaryColor { get; private set; }
        public static Color SecondaryLightColor { get; private set; }
        public static Color SecondaryDarkColor { get; private set; }

        public static Color TertiaryColor { get; private set; }

        public static Color LockedLightColor { get; private set; }
        public static Color LockedColor { get; private set; }
        public static Color LockedAccentColor { get; private set; }

        public static ColorStateList PhotoBackgroundColors { get; private set; }

        /// <summary>
        /// Raised with the path and the bitmap each time a cached logo is first loaded or later
        /// replaced.
        /// </summary>
        public static event Action<string, Bitmap> ImageChanged;

        public static Bitmap DefaultLogoImage => _defaultImage;

        public static int IconPhoneActive => Resource.Drawable.ic_phone;
        public static int IconVideoChatActive => Resource.Drawable.ic_video;

        #endregion

        #region Static Methods

        public static void Init(
            Context context,
            int skinId,
            MediaStorage mediaStorage,
            IAppearanceManager appearanceManager)
        {
            SkinId = skinId;
            LockedAccentColor = new Color(ContextCompat.GetColor(context, Resource.Color.lock_accent));
            LockedColor = new Color(ContextCompat.GetColor(context, Resource.Color.locked));
            LockedLightColor = new Color(ContextCompat.GetColor(context, Resource.Color.locked_light));
            // The cast assumes the logo resource is a bitmap drawable; any other drawable type
            // throws InvalidCastException here.
            _defaultImage = ((BitmapDrawable)ContextCompat.GetDrawable(context, Resource.Drawable.logo)).Bitmap;

            // A second Init discards every logo cached so far.
            _brandImages = new Dictionary<string, Bitmap>();

            // Both loads start without being awaited, so Init returns before either logo is
            // cached; listeners learn of each one through ImageChanged when it arrives.
            LoadImage(appearanceManager.GetBrandingSignInLogoFilePath());
            LoadImage(appearanceManager.GetBrandingMainLogoFilePath());

            // Each Init call adds one more subscription, so calling Init twice makes every image
            // change run TryChangeLogo twice.
            mediaStorage.ImageChanged += TryChangeLogo;
        }

        private static async Task<Bitmap> LoadImage(string path)
        {
            // An empty path and a missing file both return null without touching the cache or
            // raising ImageChanged.
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            if (!File.Exists(path))
            {
                return null;
            }

            var image = await LoadBitmapFromFile(path);
            if (image != null)
            {
                // A failed decode returns null and is not cached, so a later LoadImageIfNeeded
                // tries the file again.
                SetImage(path, image);
            }

            return image;
        }

        private static void SetImage(string path, Bitmap image)
        {
            // The indexer overwrites an existing entry, and the event fires on every set even when
            // the bitmap is unchanged.
            _brandImages[path] = image;
            ImageChanged?.Invoke(path, image);
        }

        private static void TryChangeLogo(string file, Bitmap image)
        {
            // Changes to files that are not cached are ignored; for example, a change to an
            // unrelated photo path raises nothing.
            if (_brandImages.ContainsKey(file))
            {
                SetImage(file, image);
            }
        }

        public static void ApplySkinIfNeeded(Context context)
        {
            if (!_isSkinApplied)
            {
                ApplySkin(context);
            }
        }

        public static void ApplySkin(Context context)
        {
            // The flag is set before any theme work, so the colors are still read once when
            // Enabled is false, and ApplySkinIfNeeded will not repeat the work.
            _isSkinApplied = true;

            if (Enabled)
            {
                ChangeTheme(context);
            }

            // Each color is resolved from context.Theme at call time, so ChangeTheme must run
            // first; reversing the order would capture the unbranded values.
            PrimaryColor = GetColorFromAttr(context, Resource.Attribute.color_primary);
            PrimaryLightColor = GetColorFromAttr(context, Resource.Attribute.color_primary_light);
            PrimaryDarkColor = GetColorFromAttr(context, Resource.Attribute.colorPrimaryDark);

            SecondaryColor = GetColorFromAttr(context, Resource.Attribute.colorSecondary);
            SecondaryLightColor = GetColorFromAttr(context, Resource.Attribute.colorSecondaryLight);
            SecondaryDarkColor = GetColorFromAttr(context, Resource.Attribute.colorSecondaryDark);

            TertiaryColor = GetColorFromAttr(context, Resource.Attribute.colorAccent);

            var green = GetColorFromAttr(context, Resource.Attribute.colorButtonNormal);
            // An empty state array matches every view state, so this list returns the one color
            // for pressed, disabled and all other states.
            PhotoBackgroundColors = new ColorStateList(new[] { new int[] { } }, new[] { (int)green });
        }

        private static void ChangeTheme(Context context)
        {
            int styleResId = GetBrandStyle(SkinId);
            // Below Lollipop, SetTheme swaps in the style. From Lollipop on, ApplyStyle with force
            // true overlays the style on the current theme and overrides attributes it already
            // defines.
            if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.Lollipop)
            {
                context.SetTheme(styleResId);
            }
            else
            {
                context.Theme.ApplyStyle(styleResId, true);
            }
        }

        private static Color GetColorFromAttr(Context context, int attrId)
        {
            TypedValue typedValue = new TypedValue();
            // With resolveRefs true, references are followed to a final value, so Data holds the
            // packed ARGB int when the attribute resolves to a color.
            context.Theme.ResolveAttribute(attrId, typedValue, true);

            return new Color(typedValue.Data);
        }

        public static ColorStateList GetColorsFromAttribute(Context context, int attrId)
        {
            TypedValue typedValue = new TypedValue();
            // ResourceId is used rather than Data, so the attribute must point to a color or
            // color-state-list resource; a literal color in the theme leaves no resource id to
            // load.
            context.Theme.ResolveAttribute(attrId, typedValue, true);

            return ContextCompat.GetColorStateList(context, typedValue.ResourceId);
        }

        public static Drawable GetLogoIcon(Context context)
        {
            return ContextCompat.GetDrawable(context, Resource.Drawable.logo_icon);
        }

        public static async Task<Bitmap> LoadImageIfNeeded(string path)
        {
            // A cached null counts as a miss. A null path throws from the dictionary lookup, and
            // the map exists only after Init.
            if (!_brandImages.TryGetValue(path, out var image) ||
                image == null)
            {
                image = await LoadImage(path);
            }

            return image;
        }

        private static async Task<Bitmap> LoadBitmapFromFile(string path)
        {
            // The image service is configured before every load. The result is cast with as, so
            // anything other than a SelfDisposingBitmapDrawable yields a null bitmap.
            await ImageHelper.ConfigureImageService();
            var drawable = await ImageHelper.LoadFromFile(path) as SelfDisposingBitmapDrawable;

            var bitmap = (drawable as BitmapDrawable)?.Bitmap;
            return bitmap;
        }

        #region Drawables

        public static Drawable GetColored(Drawable drawable, Color color)
        {
            // Mutate gives the wrapper its own state, so the filter does not spread to other
            // drawables loaded from the same resource. Multiply scales each channel: white pixels
            // take the full color and black pixels stay black.
            var wrap = DrawableCompat.Wrap(drawable).Mutate();
            wrap.SetColorFilter(color, PorterDuff.Mode.Multiply);
            return wrap;
        }

        public static Drawable GetColored(Drawable drawable, ColorStateList colors)
        {
            // Unlike the Color overload, this sets a tint list, so the color follows the
            // drawable's current state.
            var wrap = DrawableCompat.Wrap(drawable).Mutate();

            DrawableCompat.SetTintList(wrap, colors);

            return wrap;
        }

        #endregion

        #region Tint Methods

        public static void TintBackground(ITintableBackgroundView view, ColorStateList colors)
        {
            view.SupportBackgroundTintList = colors;
        }

        public static void TintBackground(ITintableBackgroundView view, Color color)
        {
            view.SupportBackgroundTintList = CreateColorStateList(color);
        }

        public static void TintButton(ITintableCompoundButton view, ColorStateList colors)
        {
            view.SupportButtonTintList = colors;
        }

        public static void TintImage(AppCompatImageView view, Color color)
        {
            // The color filter applies to whatever image the view shows, while the overload below
            // sets the support tint list instead.
            view.SetColorFilter(color, PorterDuff.Mode.Multiply);
        }

        public static void TintImage(AppCompatImageView view, ColorStateList colors)
        {
            view.SupportImageTintList = colors;
        }

        public static void TintProgressBar(ProgressBar bar)
        {
            // These colors are set by ApplySkin, so this overload is meant for use after the skin
            // has been applied.
            TintProgressBar(bar, TertiaryColor, PrimaryLightColor);
        }


        public static void TintProgressBar(ProgressBar bar, Color progressColor, Color backgroundColor)
        {
            if (bar.IndeterminateDrawable != null)
            {
                // The indeterminate drawable is replaced by a mutated wrapper, while the progress
                // drawable below is filtered in place and the background is always replaced by a
                // colored copy.
                bar.IndeterminateDrawable = GetColored(bar.IndeterminateDrawable, progressColor);
            }

            if (bar.ProgressDrawable != null)
            {
                bar.ProgressDrawable.SetColorFilter(progressColor, PorterDuff.Mode.Multiply);
            }

            bar.Background = GetColored(bar.Background, backgroundColor);
        }

        private static ColorStateList CreateColorStateList(Color color)
        {
            // Like PhotoBackgroundColors, this list maps every state to the one given color.
            return new ColorStateList(new[] { new int[] { } }, new[] { (int)color });
        }

        #endregion


        private static int GetBrandStyle(int skinId) => Resource.Style.Brand_Default;

        #endregion
    }
}
