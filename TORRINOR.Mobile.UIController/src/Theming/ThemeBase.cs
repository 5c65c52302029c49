/*
 * Defines the colour set every theme exposes. Subclasses give only Primary, Secondary and
 * Tertiary, while the fixed colours are readonly fields that every theme shares. Shades are
 * computed from the palette and the fixed colours through WithCoef. Four virtual methods pick
 * which shade certain screens use, so a subclass can swap them without touching the palette.
 * Appointment-state and online-status colours are built fresh on each call and do not depend on
 * the subclass.
 */
using TORRINOR.Mobile.Domain.Models.Appointment;

namespace TORRINOR.Mobile.UIController.Theming
{
    public abstract class ThemeBase
    {
        /// <summary>
        /// Each subclass must supply these; the derived properties below read them on every access,
        /// so overriding one changes all of its shades.
        /// </summary>
        public abstract BLColor Primary { get; }
        public abstract BLColor Secondary { get; }
        public abstract BLColor Tertiary { get; }

       //Statuses
        public readonly BLColor Danger = new BLColor(220, 53, 69);
        public readonly BLColor Success = new BLColor(40, 167, 69);
        public readonly BLColor Info = new BLColor(97, 146, 208);

       //White
        public readonly BLColor White = new BLColor(255, 255, 255);
        //Gray
        public readonly BLColor Gray = new BLColor(128,128,128);

        public readonly BLColor Selected = new BLColor(234, 245, 252);

        public readonly BLColor InfoBoxHeader = new BLColor(204, 204, 204);
        public readonly BLColor InfoBoxBody = new BLColor(183, 183, 183);

        public readonly BLColor DarkBackgound = new BLColor(33, 33, 33);
        public readonly BLColor LightBackground = new BLColor(238, 238, 238);

        /// <summary>
        /// The Light set builds on (0, 0, 0) and the Dark set on (255, 255, 255), varying only the
        /// fourth float argument across primary, secondary and disabled.
        /// </summary>
        public readonly BLColor LightTypeColorPrimary = new BLColor(0, 0, 0, 0.87f);
        public readonly BLColor LightTypeColorSecondary = new BLColor(0, 0, 0, 0.54f);
        public readonly BLColor LightTypeColorDisabled = new BLColor(0, 0, 0, 0.38f);

        public readonly BLColor DarkTypeColorPrimary = new BLColor(255, 255, 255, 1.0f);
        public readonly BLColor DarkTypeColorSecondary = new BLColor(255, 255, 255, 0.7f);
        public readonly BLColor DarkTypeColorDisabled = new BLColor(255, 255, 255, 0.3f);


        /// <summary>
        /// Shades come from WithCoef: below 1 darkens, above 1 lightens, and values are recomputed
        /// on every read.
        /// </summary>
        public BLColor PrimaryDark => Primary.WithCoef(0.75f);
        public BLColor PrimaryLight => Primary.WithCoef(1.25f);
        public BLColor PrimaryLightest => Primary.WithCoef(1.5f);

        public BLColor SecondaryDark => Secondary.WithCoef(0.75f);
        public BLColor SecondaryLight => Secondary.WithCoef(1.25f);

        public BLColor TertiaryDark => Tertiary.WithCoef(0.75f);
        public BLColor TertiaryLight => Tertiary.WithCoef(1.25f);

        public BLColor DangerDark => Danger.WithCoef(0.75f);
        public BLColor SuccessDark => Success.WithCoef(0.75f);
        public BLColor InfoDark => Info.WithCoef(0.75f);

        public BLColor GrayDark => Gray.WithCoef(0.75f);
        /// <summary>
        /// The Gray steps span 0.6 to 1.95, a wider range than the 0.75 to 1.5 used for the palette
        /// colours.
        /// </summary>
        public BLColor GrayDarkest => Gray.WithCoef(0.6f);
        public BLColor GrayLight => Gray.WithCoef(1.25f);
        public BLColor GrayLightest => Gray.WithCoef(1.75f);
        public BLColor GraySuperLightest => Gray.WithCoef(1.95f);


        /// <summary>
        /// Returns null when no state is given; known states map to fixed values that ignore the
        /// theme's palette, so every theme shows them alike.
        /// </summary>
        public BLColor? GetAppointmentStateColor(AppointmentStateEnum? appointmentState)
        {
            if (appointmentState.HasValue)
            {
                switch (appointmentState.Value)
                {
                    // InterpretersAssigned, New and InterpretersReady share the Info colour values.
                    case AppointmentStateEnum.InterpretersAssigned:
                    case AppointmentStateEnum.New:
                        return BLColor.FromRgb(97, 146, 208);
                    case AppointmentStateEnum.NoShow:
                        return BLColor.FromRgb(247, 195, 21);
                    case AppointmentStateEnum.Late:
                        return BLColor.FromRgb(255, 153, 0);
                    // Scheduled shares its value with the online colour in GetOnlineStatusColor.
                    case AppointmentStateEnum.Scheduled:
                        return BLColor.FromRgb(103, 171, 72);
                    case AppointmentStateEnum.InterpretersReady:
                        return BLColor.FromRgb(97, 146, 208);
                    // Completed, Archived and Cancelled all map to one value.
                    case AppointmentStateEnum.Completed:
                    case AppointmentStateEnum.Archived:
                    case AppointmentStateEnum.Cancelled:
                        return BLColor.FromRgb(161, 161, 161);
                }
            }

            return null; // failsafe when there is some new constant
        }

        /// <summary>
        /// Built per call from fixed values, so the result is the same for every theme.
        /// </summary>
        public BLColor GetOnlineStatusColor(bool online)
        {
            return online ?
                BLColor.FromRgb(103, 171, 72) :
                BLColor.FromRgb(192, 1, 18);
        }

        /// <summary>
        /// The four virtual methods below default to palette or Gray shades; WhiteTheme overrides
        /// all four.
        /// </summary>
        public virtual BLColor GetVoiceCallCallInfoBackgroundColor()
        {
            return PrimaryLight;
        }

        public virtual BLColor GetVideoCallBackgroundColor()
        {
            return PrimaryLight;
        }

        public virtual BLColor GetInfoBoxDarkTextColor()
        {
            return PrimaryDark;
        }

        public virtual BLColor GetLightButtonTintColorOnPrimaryBackground()
        {
            return GrayLightest;
        }
    }
}
