/*
 * Today's schedule in two optional parts. One part holds details of the next scheduled call, with
 * join flags and the other party. The other is a plain list of appointments with subject, state
 * id, and start and end times.
 */
using System;
using System.Collections.Generic;
using TORRINOR.Mobile.Domain.Models;

namespace TORRINOR.Mobile.Domain.Api.Models.ScheduledCall
{
    /// <summary>
    /// Today's scheduled calls and the next one; either part may be null.
    /// </summary>
    public class TodayScheduledCallsModel
    {
        public NextScheduledCallInfoDTO NextScheduledCallInfo { get; set; }
        public ScheduledCallAppointmentsDTO ScheduledCallAppointments { get; set; }
    }

    public class NextScheduledCallInfoDTO
    {
        public int AppointmentId { get; set; }
        public string AccountUniqueId { get; set; }
        public string CompanyName { get; set; }
        public DateTime Date { get; set; }
        public ServiceType ServiceType { get; set; }
        public Language LangTo { get; set; }
        public Language LangFrom { get; set; }
        public TimeSpan Duration { get; set; }
        public bool IsOPI { get; set; }
        public bool IsJoined { get; set; }
        /// <summary>
        /// CanJoin is sent by the server together with IsJoined; nothing here computes it from Date
        /// or Duration.
        /// </summary>
        public bool CanJoin { get; set; }
        public bool IsFirstTimeHostJoined { get; set; }
        public bool IsCallPerformed { get; set; }
        public int ClientCompanyId { get; set; }
        /// <summary>
        /// The other party, with its own joined flag that is separate from the IsJoined above.
        /// </summary>
        public ScheduledCallInterlocutorDTO Interlocutor { get; set; }
    }

    public class ScheduledCallInterlocutorDTO
    {
        public int InterlocutorId { get; set; }
        public bool IsJoined { get; set; }
        public string RequiredName { get; set; }
        public string ImageKey { get; set; }
    }

    public class ScheduledCallAppointmentsDTO
    {
        public List<ScheduledCallAppointmentDTO> Appointments { get; set; }
    }

    public class ScheduledCallAppointmentDTO
    {
        public int AppointmentId { get; set; }
        public string Subject { get; set; }
        /// <summary>
        /// The state arrives as a raw integer id rather than an enum.
        /// </summary>
        public int StateId { get; set; }
        /// <summary>
        /// Both ends are given here, while the next-call info holds Date and Duration instead.
        /// </summary>
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }
}
