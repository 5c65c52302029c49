namespace TORRINOR.Mobile.Domain.Api.Models
{
    /// <summary>
    /// Versions are "x.y.z(build)"; RequestedVersion echoes the version that was sent.
    /// </summary>
    public class CompatibilityResponseModel
    {
        public Compatibility Compatibility { get; set; }
        public string LatestVersion { get; set; }
        public string CompatibleVersion { get; set; }
        public string RequestedVersion { get; set; }
    }
}
