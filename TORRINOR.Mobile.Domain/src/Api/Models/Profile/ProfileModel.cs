/*
 * User profile data: picture fields, name and contact details, a lock flag, separate client and
 * interpreter sections, and the list of memberships.
 */
using System.Collections.Generic;
using TORRINOR.Mobile.Domain.Api.Models.Membership;
using TORRINOR.Mobile.Domain.Models;

namespace TORRINOR.Mobile.Domain.Api.Models.Profile
{
    /// <summary>
    /// The user's profile. Image is a base64 upload, sent empty to keep the current picture.
    /// </summary>
    public class ProfileModel
    {
        public string ImageUrl { get; set; }
        public string ImageKey { get; set; }
        public string Image { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneMobile { get; set; }
        public bool IsLocked { get; set; }
        /// <summary>
        /// The client and interpreter sections are separate reference objects, so either one may be
        /// null.
        /// </summary>
        public ClientProfileData ClientProfile { get; set; }
        public InterpreterProfileData InterpreterProfile { get; set; }
        public List<MembershipDTO> Memberships { get; set; }
    }

    public class ClientProfileData
    {
        public Language NativeLanguage { get; set; }
        public ServiceType DefaultServiceType { get; set; }
        public string Title { get; set; }
    }

    public class InterpreterProfileData
    {
        /// <summary>
        /// Interpreter settings: forced online state, device type, push notification flag and a
        /// connection id string.
        /// </summary>
        public bool ForceOnline { get; set; }
        public DeviceTypeEnum DeviceType { get; set; }
        public bool PushNotificationsEnabled { get; set; }
        public string ConnectionId { get; set; }
    }
}
