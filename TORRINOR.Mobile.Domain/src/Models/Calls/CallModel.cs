/*
 * Turns a call DTO into a read-only display model. It copies the DTO's fields and uses the
 * supplied time and culture providers to build the formatted date, duration and rating objects.
 */
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;

namespace TORRINOR.Mobile.Domain.Models.Calls
{
    public class CallModel
    {
        public int Id { get; }
        public string AccountUniqueId { get; }
        public Language LanguageTo { get; }
        public Language LanguageFrom { get; }
        public ServiceType ServiceType { get; }
        public CallStatusEnum CallStatus { get; }
        public CallSubStatusEnum CallSubStatus { get; }
        public Rating InterpreterRating { get; }
        public Rating ClientRating { get; }
        public CommunicationTypeEnum CommunicationType { get; }
        public bool IsFailed { get; }

        /// <summary>
        /// A missing language leaves its side empty; for example, a null LanguageTo gives "English
        /// &gt; ".
        /// </summary>
        public string LanguagesFormatted => LanguageFrom?.EnglishName + " > " + LanguageTo?.EnglishName;

        public CallDateAndTime DateAndTime { get; }

        public CallDuration Duration { get; }
        
        public bool IsVideo { get; }
        
        public CallModel(CallDTO callDTO, IDateTimeProvider dateTimeProvider, ICultureInfoProvider cultureInfoProvider)
        {
            Id = callDTO.Id;
            AccountUniqueId = callDTO.AccountUniqueId;
            LanguageFrom = callDTO.LanguageFrom;
            LanguageTo = callDTO.LanguageTo;
            ServiceType = callDTO.ServiceType;
            CallStatus = callDTO.Status;
            CallSubStatus = callDTO.SubStatus;
            CommunicationType = callDTO.CommunicationType;
            // A rating is wrapped only when the DTO has one; otherwise it stays null, so consumers
            // must check for null before use.
            InterpreterRating = callDTO.InterpreterRating != null ? new Rating(callDTO.InterpreterRating) : null;
            ClientRating = callDTO.ClientRating != null ? new Rating(callDTO.ClientRating) : null;
            IsFailed = callDTO.IsFailed;
            // Uses the connection time when there is one and falls back to the request time, as
            // for a call that never connected.
            DateAndTime = new CallDateAndTime(callDTO.TimeConnected ?? callDTO.TimeRequested, dateTimeProvider, cultureInfoProvider);
            Duration = new CallDuration(callDTO.Duration);
            IsVideo = callDTO.CommunicationType == CommunicationTypeEnum.Video;
        }
    }
}
