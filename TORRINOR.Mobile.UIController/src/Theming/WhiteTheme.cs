/*
 * Supplies the palette for id 6 and redirects the four shade choices ThemeBase makes. Call
 * backgrounds use Primary itself instead of PrimaryLight, and the info box dark text uses
 * PrimaryLight instead of PrimaryDark. The button tint uses plain Gray instead of GrayLightest.
 */
namespace TORRINOR.Mobile.UIController.Theming
{
    public class WhiteTheme : ThemeBase
    {
        public override BLColor Primary { get; } = new BLColor(221, 221, 221);
        public override BLColor Secondary { get; } = new BLColor(140, 140, 140);
        public override BLColor Tertiary { get; } = new BLColor(191, 191, 191);

        public override BLColor GetVoiceCallCallInfoBackgroundColor()
        {
            return Primary;
        }

        public override BLColor GetVideoCallBackgroundColor()
        {
            return Primary;
        }

        public override BLColor GetInfoBoxDarkTextColor()
        {
            return PrimaryLight;
        }

        public override BLColor GetLightButtonTintColorOnPrimaryBackground()
        {
            return Gray;
        }
    }
}
