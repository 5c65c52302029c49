/*
 * Supplies the palette ThemeHelper selects for id 3; Secondary is the value shared with most other
 * themes.
 */
namespace TORRINOR.Mobile.UIController.Theming
{
    public class YellowPurpleTheme : ThemeBase
    {
        public override BLColor Primary { get; } = new BLColor(64, 33, 66);
        public override BLColor Secondary { get; } = new BLColor(28, 132, 198);
        public override BLColor Tertiary { get; } = new BLColor(236,186,82);
    }
}
