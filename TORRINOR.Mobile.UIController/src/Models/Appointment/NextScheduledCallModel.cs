/*
 * Turns a server NextScheduledCall into a read-only model for the schedule screen. The constructor
 * copies ids and status flags, builds the appointment label and a one-line service description,
 * and wraps date and duration in an AppointmentDateAndDuration. The image store service is kept so
 * a picture URL can be built later, at whatever size is asked for. Equals lets two snapshots be
 * compared field by field instead of by reference.
 */
namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    using System;

    using TORRINOR.Mobile.Domain.Models;
    using TORRINOR.Mobile.Domain.Models.Appointment;
    using TORRINOR.Mobile.Domain.Models.File;
    using TORRINOR.Mobile.Domain.Models.ScheduledCall;
    using TORRINOR.Mobile.Domain.Services.Interfaces;
    using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
    using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

    /// <summary>
    /// Immutable snapshot of the next scheduled call, built once from server data.
    /// </summary>
    public class NextScheduledCallModel : IEquatable<NextScheduledCallModel>
    {
        /// <summary>
        /// Used only by InterlocutorImageUrl and left out of Equals.
        /// </summary>
        private readonly IImageStoreInfoService _imageStoreInfoService;

        public int AppointmentId { get; }

        public string AppointmentIdFormated { get; }
        public string InterlocutorName { get; }
        public AppointmentDateAndDuration Date { get; }
        public string AppointmentInfo { get; }
        public bool IsOPI { get; }

        public bool CanJoin { get; }
        public bool IsJoined { get; }
        public bool IsInterlocutorJoined { get; }
        public bool IsCallPerformed { get; }

        public int ClientCompanyId { get; }

        public string InterlocutorImageKey { get; }

        public NextScheduledCallModel(
            NextScheduledCall nextScheduledCall,
            IDateTimeProvider dateTimeProvider,
            ICultureInfoProvider cultureInfoProvider,
            IImageStoreInfoService imageStoreInfoService)
        {
            this.AppointmentId = nextScheduledCall.AppointmentId;
            // The label uses the account's unique id, not AppointmentId; with unique id 4521 it
            // reads "APPOINTMENT #4521".
            this.AppointmentIdFormated = "APPOINTMENT #" + nextScheduledCall.AccountUniqueId;
            this.InterlocutorName = nextScheduledCall.InterlocutorRequiredName;
            // The providers are only passed on here; this model keeps no reference to them.
            this.Date = new AppointmentDateAndDuration(nextScheduledCall.Date, nextScheduledCall.Duration, dateTimeProvider, cultureInfoProvider);
            this.InterlocutorImageKey = nextScheduledCall.InterlocutorImageKey;

            this.IsOPI = nextScheduledCall.IsOPI;

            // Example: an OPI call for Medical from Spanish to English gives "OPI, Medical,
            // Spanish to English interpreter".
            this.AppointmentInfo = (nextScheduledCall.IsOPI ? "OPI, " : "VRI, ")
                + nextScheduledCall.ServiceType.Name + ", "
                + nextScheduledCall.LanguageFrom.EnglishName + " to "
                + nextScheduledCall.LanguageTo.EnglishName + " interpreter";

            // The flags are copied unchanged; ScheduledAppointmentsViewModel derives join, leave,
            // begin and complete availability from them.
            this.CanJoin = nextScheduledCall.CanJoin;
            this.IsJoined = nextScheduledCall.IsJoined;
            this.IsInterlocutorJoined = nextScheduledCall.IsInterlocutorJoined;
            this.IsCallPerformed = nextScheduledCall.IsCallPerformed;
            this.ClientCompanyId = nextScheduledCall.ClientCompanyId;

            this._imageStoreInfoService = imageStoreInfoService;
        }

        /// <summary>
        /// Returns null when there is no image key, so callers must handle a missing picture.
        /// </summary>
        public ImageUrl InterlocutorImageUrl(int requestedSize = 128)
        {
            // A null key and an empty key both count as having no picture.
            if (string.IsNullOrEmpty(this.InterlocutorImageKey))
            {
                return null;
            }

            // The store info for profile images is looked up again on every call and combined with
            // the key and requested size, so a call with no argument asks for size 128.
            return new ImageUrl(
                this.InterlocutorImageKey,
                requestedSize,
                this._imageStoreInfoService.GetImageStoreInfo(FileStorageFileTypeEnum.ProfileImage));
        }

        /// <summary>
        /// Compares all fields except Date; two snapshots differing only in date or duration count
        /// as equal.
        /// </summary>
        public bool Equals(NextScheduledCallModel other)
        {
            // With a null argument the result is false; an instance always equals itself because
            // every compared field matches.
            if (other == null)
            {
                return false;
            }

            // The == on strings compares content, so two snapshots built separately from the same
            // server data are equal.
            return other.AppointmentId == this.AppointmentId &&
                other.AppointmentIdFormated == this.AppointmentIdFormated &&
                other.InterlocutorName == this.InterlocutorName &&
                other.AppointmentInfo == this.AppointmentInfo &&
                other.InterlocutorImageKey == this.InterlocutorImageKey &&
                other.IsOPI == this.IsOPI &&
                other.CanJoin == this.CanJoin &&
                other.IsJoined == this.IsJoined &&
                other.IsInterlocutorJoined == this.IsInterlocutorJoined &&
                other.IsCallPerformed == this.IsCallPerformed &&
                other.ClientCompanyId == this.ClientCompanyId;
        }
    }
}
