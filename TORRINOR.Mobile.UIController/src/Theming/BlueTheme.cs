/*
 * Supplies the palette ThemeHelper starts with and falls back to for unknown ids; shades and fixed
 * colours come from ThemeBase.
 */
namespace TORRINOR.Mobile.UIController.Theming
{
    public class BlueTheme : ThemeBase
    {
        public override BLColor Primary { get; } = new BLColor(47, 64, 80);
        public override BLColor Secondary { get; } = new BLColor(28, 132, 198);
        public override BLColor Tertiary { get; } = new BLColor(26, 179, 148);
    }
}
