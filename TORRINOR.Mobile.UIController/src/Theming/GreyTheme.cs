/*
 * Supplies the palette for id 5; its Secondary and Tertiary match WhiteTheme's, so only Primary
 * and its shades differ.
 */
namespace TORRINOR.Mobile.UIController.Theming
{
    public class GreyTheme : ThemeBase
    {
        public override BLColor Primary { get; } = new BLColor(102, 102, 102);
        public override BLColor Secondary { get; } = new BLColor(140, 140, 140);
        public override BLColor Tertiary { get; } = new BLColor(191, 191, 191);
    }
}
