/*
 * Supplies the three palette colours ThemeHelper selects for id 4; derived shades and fixed
 * colours come from ThemeBase.
 */
namespace TORRINOR.Mobile.UIController.Theming
{
    public class GreenTheme : ThemeBase
    {
        public override BLColor Primary { get; } = new BLColor(7, 103, 57);
        public override BLColor Secondary { get; } = new BLColor(28, 132, 198);
        public override BLColor Tertiary { get; } = new BLColor(10, 164, 105);
    }
}
