/*
 * Holds the one app-wide ThemeBase instance, starting as BlueTheme with id 1, and swaps it when
 * SetTheme gets a new numeric id. Callers read Theme after SetTheme. The instance is replaced, not
 * mutated, so references taken earlier keep the old colours.
 */
namespace TORRINOR.Mobile.UIController.Theming
{
    public static class ThemeHelper
    {
        private static int ThemeId { get; set; } = 1;

        public static ThemeBase Theme { get; private set; } = new BlueTheme();

        public static void SetTheme(int themeId)
        {
            // A repeated id keeps the current instance. ThemeId is stored even when unknown, so
            // for id 9 Theme becomes BlueTheme, a second SetTheme(9) does nothing, and SetTheme(1)
            // then builds a fresh BlueTheme.
            if (ThemeId == themeId)
                return;

            ThemeId = themeId;

            switch (themeId)
            {
                case 1:
                    Theme = new BlueTheme();
                    break;
                case 2:
                    Theme = new BlueLightTheme();
                    break;
                case 3:
                    Theme = new YellowPurpleTheme();
                    break;
                case 4:
                    Theme = new GreenTheme();
                    break;
                case 5:
                    Theme = new GreyTheme();
                    break;
                case 6:
                    Theme = new WhiteTheme();
                    break;
                case 7:
                    Theme = new RedLightTheme();
                    break;
                default:
                    Theme = new BlueTheme();
                    break;
            }
        }

    }
}
