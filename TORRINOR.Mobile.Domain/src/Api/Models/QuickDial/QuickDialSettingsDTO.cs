/*
 * Quick-dial presets. Each entry pairs two languages and a service type with audio and video
 * permission flags, a communication type given as a raw int, and the owning company account id.
 */
using System.Collections.Generic;
using TORRINOR.Mobile.Domain.Models;

namespace TORRINOR.Mobile.Domain.Api.Models.QuickDial
{
    /// <summary>
    /// The quick-dial presets of the user's companies.
    /// </summary>
    public class QuickDialSettingsDTO
    {
        public List<QuickDialInfoDTO> Settings { get; set; }
    }

    public class QuickDialInfoDTO
    {
        public Language Language1 { get; set; }
        public Language Language2 { get; set; }
        public ServiceType ServiceTypeModel { get; set; }
        public bool AudioAllowed { get; set; }
        public bool VideoAllowed { get; set; }
        public int CommunicationType { get; set; }
        public int CompanyAccountId { get; set; }
    }
}
