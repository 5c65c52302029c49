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
                case TranslationTypeEnum.Consecutive:
                case TranslationTypeEnum.ConsecutiveMedical:
                case TranslationTypeEnum.Simultaneous:
                case TranslationTypeEnum.SimultaneousMedical:
                    return Resource.Drawable.ic_in_person;
                case TranslationTypeEnum.VRIVoice:
                case TranslationTypeEnum.OPIVoice:
                    return Resource.Drawable.ic_phone;
                case TranslationTypeEnum.VRIVideo:
                case TranslationTypeEnum.OPIVideo:
                    return Resource.Drawable.ic_monitor;
                default:
                    return Resource.Drawable.ic_help;
            }
        }
    }
}
