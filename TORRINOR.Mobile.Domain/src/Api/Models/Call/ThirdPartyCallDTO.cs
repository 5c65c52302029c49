using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Api.Models.Call
{
    /// <summary>
    /// Join link and dial-in numbers for sharing a call.
    /// </summary>
    public class ThirdPartyCallDTO
    {
        public string Link { get; set; }
        public string MeetingId { get; set; }
        public string ClientFirstName { get; set; }
        public List<ThirdPartyCallPhoneNumberDTO> PhoneNumbers { get; set; }
    }

    public class ThirdPartyCallPhoneNumberDTO
    {
        public string Number { get; set; }
        public bool IsTollFree { get; set; }
    }
}
