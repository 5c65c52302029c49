/*
 * Chooses the drawable shown for an appointment's interpreting type, with each group of onsite,
 * telephonic and video variants sharing one icon.
 */
using TORRINOR.Mobile.Domain.Models;

namespace TORRINOR.Mobile.Android.Helpers
{
    public class AppointmentsHelper
    {
        /// <summary>
        /// Maps an interpreting type to its list icon; null or an unlisted type gives the help
        /// icon.
        /// </summary>
        public static int GetAppointmentCommunicationTypeResourceId(TranslationTypeEnum? communicationType)
        {
            if (!communicationType.HasValue)
            {
                return Resource.Drawable.ic_help;
            }

            switch (communicationType)
            {
                case TranslationTypeEnum.OnsiteConsecutive:
                case TranslationTypeEnum.OnsiteSimultaneous:
                case TranslationTypeEnum.OnsiteWhisper:
                case TranslationTypeEnum.Onsite:
                    return Resource.Drawable.ic_in_person;
                // Scheduled and on-demand calls share one icon, so the list does not show whether
                // a call is scheduled or immediate.
                case TranslationTypeEnum.ScheduledTelephonic:
                case TranslationTypeEnum.Telephonic:
                    return Resource.Drawable.ic_phone;
                case TranslationTypeEnum.ScheduledVideoInterpreting:
                case TranslationTypeEnum.VideoInterpreting:
                    return Resource.Drawable.ic_monitor;
                // Enum values not named above get the same help icon as a missing type, so adding
                // a value needs a new case here to get its own icon.
                default:
                    return Resource.Drawable.ic_help;
            }
        }
    }
}
