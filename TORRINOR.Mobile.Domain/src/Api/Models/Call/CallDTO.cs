/*
 * Carries the user's call history from the server. CallsResponseModel wraps the list, and each
 * CallDTO holds one call's languages, service type, status, the ratings from both sides and its
 * timing.
 */
using System;
using System.Collections.Generic;
using TORRINOR.Mobile.Domain.Models;

namespace TORRINOR.Mobile.Domain.Api.Models.Call
{
    public class CallsResponseModel
    {
        public List<CallDTO> Calls { get; set; }
    }

    /// <summary>
    /// A past or current call of the user, with the ratings given to it.
    /// </summary>
    public class CallDTO
    {
        public int Id { get; set; }
        public string AccountUniqueId { get; set; }
        /// <summary>
        /// Language equality compares only Id, so this matches a locally stored Language with the
        /// same Id even when the names differ. The same holds for ServiceType.
        /// </summary>
        public Language LanguageFrom { get; set; }
        public Language LanguageTo { get; set; }
        public ServiceType ServiceType { get; set; }
        public CallStatusEnum Status { get; set; }
        public CallSubStatusEnum SubStatus { get; set; }
        public CommunicationTypeEnum CommunicationType { get; set; }
        public RatingDTO InterpreterRating { get; set; }
        public RatingDTO ClientRating { get; set; }
        public bool IsFailed { get; set; }
        public DateTime TimeRequested { get; set; }
        public DateTime? TimeConnected { get; set; }
        public TimeSpan Duration { get; set; }
    }
}
