/*
 * Communication types numbered 1 to 9, each with a Description attribute that holds the label
 * users see.
 */
using System.ComponentModel;

namespace TORRINOR.Mobile.Domain.Models
{
    public enum TranslationTypeEnum
    {
        [Description("Onsite Consecutive")]
        OnsiteConsecutive = 1,
        [Description("Scheduled Video Interpreting")]
        ScheduledVideoInterpreting = 2,
        [Description("Scheduled Telephonic")]
        ScheduledTelephonic = 3,
        [Description("Onsite Simultaneous")]
        OnsiteSimultaneous = 4,
        [Description("Onsite Whisper")]
        OnsiteWhisper = 5,
        /// <summary>
        /// The label calls this On-Demand Video Interpreting, which sets it apart from the
        /// scheduled kind at 2, even though the member name does not say so; Telephonic at 7
        /// follows the same pattern against 3.
        /// </summary>
        [Description("On-Demand Video Interpreting")]
        VideoInterpreting = 6,
        [Description("On-Demand Telephonic")]
        Telephonic = 7,
        [Description("Onsite")]
        Onsite = 8,
        [Description("Third Party Platform")]
        ThirdPartyPlatform = 9
    }
}
