/*
 * Converts a BLColor into an Android graphics Color, copying its red, green, blue and alpha
 * channels unchanged.
 */
using TORRINOR.Mobile.UIController.Theming;

namespace TORRINOR.Mobile.Android.Helpers
{
    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroidColor(this BLColor color)
        {
            return new global::Android.Graphics.Color(color.R, color.G, color.B, color.A);
        }
    }
}
