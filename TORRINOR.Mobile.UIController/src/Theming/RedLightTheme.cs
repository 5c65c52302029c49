/*
 * Supplies the palette for id 7; Secondary and Tertiary match BlueLightTheme's, so only Primary
 * and its derived shades differ.
 */
namespace TORRINOR.Mobile.UIController.Theming
{
    public class RedLightTheme : ThemeBase
    {
        public override BLColor Primary { get; } = new BLColor(191, 86, 83);
        public override BLColor Secondary { get; } = new BLColor(28, 132, 198);
        public override BLColor Tertiary { get; } = new BLColor(14, 154, 239);
    }
}
