/*
 * Supplies the palette ThemeHelper selects for id 2; the base class derives every shade from these
 * three values.
 */
namespace TORRINOR.Mobile.UIController.Theming
{
    public class BlueLightTheme : ThemeBase
    {
        public override BLColor Primary { get; } = new BLColor(66, 70, 88);
        public override BLColor Secondary { get; } = new BLColor(28, 132, 198);
        public override BLColor Tertiary { get; } = new BLColor(14, 154, 239);
    }
}
