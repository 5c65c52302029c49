/*
 * Request carrying the app version string, the application type and the platform.
 */
using TORRINOR.Mobile.Common.Enums;

namespace TORRINOR.Mobile.Domain.Api.Models
{
    /// <summary>
    /// Version is "x.y.z(build)".
    /// </summary>
    public class CompatibilityRequestModel
    {
        public string Version { get; set; }
        public ApplicationType AppType { get; set; }
        public Platform System { get; set; }
    }
}
