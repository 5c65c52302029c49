/*
 * Builds a ColorStateList from four colours. Rows in states pair by index with colors; Android
 * uses the first row that matches the view's state, and a negative id matches when that state is
 * absent.
 */
using System;
using Android.Graphics;
using Android.Content.Res;

namespace TORRINOR.Mobile.Android.Helpers
{
    public static class StyleHelper
    {
        public static ColorStateList CreateColorStateList(Color enabledColor, Color disabledColor, Color checkedColor, Color pressedColor)
        {
            int[][] states =
            {
                new []{ global::Android.Resource.Attribute.StateEnabled },
                new []{-global::Android.Resource.Attribute.StateEnabled},
                new []{-global::Android.Resource.Attribute.StateChecked},
                new []{global::Android.Resource.Attribute.StatePressed},
                new []{global::Android.Resource.Attribute.StateSelected},
            };
            int[] colors =
            {
                enabledColor,
                disabledColor,
                checkedColor,
                pressedColor,
                checkedColor
            };
            return new ColorStateList(states, colors);
        }
    }
}
