using System;

namespace TORRINOR.Mobile.UIController.Theming
{
    /// <summary>
    /// Platform-neutral RGBA colour; channels 0-255, alpha given as 0-1.
    /// </summary>
    public struct BLColor
    {
        public int R { get; }
        public int G { get; }
        public int B { get; }
        public int A { get; }

        public BLColor(int r, int g, int b, float a = 1f)
        {
            R = Clamp(r);
            G = Clamp(g);
            B = Clamp(b);
            A = Clamp((int)Math.Round(a * 255));
        }

        public static BLColor FromRgb(int r, int g, int b)
        {
            return new BLColor(r, g, b);
        }

        /// <summary>
        /// Scales each channel linearly (below 1 darkens, above 1 lightens); alpha is kept.
        /// </summary>
        public BLColor WithCoef(float coef)
        {
            return new BLColor((int)(R * coef), (int)(G * coef), (int)(B * coef), A / 255f);
        }

        private static int Clamp(int value)
        {
            return Math.Max(0, Math.Min(255, value));
        }
    }
}
