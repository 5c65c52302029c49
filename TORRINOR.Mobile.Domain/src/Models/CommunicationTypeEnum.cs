/*
 * Flag set of communication modes whose short codes sit in Description attributes. The values are
 * powers of two, so they combine; e.g. Audio|InPerson is 5.
 */
using System;
using System.ComponentModel;

namespace TORRINOR.Mobile.Domain.Models
{
    [Flags]
    public enum CommunicationTypeEnum
    {
        [Description("OPI")]
        Audio = 1,
        
        [Description("VRI")]
        Video = 2,

        [Description("OSI")]
        InPerson = 4
    }
}
