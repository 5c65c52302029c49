/*
 * Lists appointment triggers, numbered 1 to 33 with no gaps. Two of them carry Obsolete attributes
 * with a message but keep their numbers, and the System namespace is imported for those
 * attributes.
 */
using System;

namespace TORRINOR.Mobile.Domain.Models.Appointment
{
    public enum AppointmentTriggerEnum
    {
        /// <summary>
        /// Obsolete with a message, so any use is flagged at build time; the value 1 still parses
        /// to this member.
        /// </summary>
        [Obsolete("not used anymore")]
        Created = 1,
        InterpretersAssigned = 2,
        InterpreterAgreed = 3,
        Scheduled = 4,
        StartTimePassed = 5,
        EndTimePassed = 6,
        Cancel = 7,
        InterpreterCanceled = 8,
        AllInterpretersCanceled = 9,
        InterpreterDeclined = 10,
        InterpreterRemoved = 11,
        InterpreterRejected = 12,
        AllInterpretersDeclined = 13,
        AllInterpretersRemoved = 14,
        AllInterpretersRejected = 15,
        InterpreterUnscheduled = 16,
        AllInterpretersUnscheduled = 17,
        ScheduledInterpreterCanceled = 18,
        InterpretersScheduled = 19,
        /// <summary>
        /// Obsolete like Created above, and it still holds value 20, so the numbers after it are
        /// unchanged.
        /// </summary>
        [Obsolete("not used anymore")]
        NewInterpretersInvited = 20,
        Archived = 21,
        ArchivedInterpreterRemoved = 22,
        ArchivedInterpretersScheduled = 23,
        Approve = 24,
        Complete = 25,
        InterpreterOpportunityLost = 26,
        /// <summary>
        /// This member, its two neighbours and the three Reconfirm variants below end in names of
        /// AppointmentStateEnum members: InterpretersReady, InterpretersAssigned and New.
        /// </summary>
        InterpreterOpportunityLostToInterpretersReady = 27,
        InterpreterOpportunityLostToInterpretersAssigned = 28,
        InterpreterOpportunityLostToNew = 29,
        InterpreterReconfirm = 30,
        InterpreterReconfirmToInterpretersReady = 31,
        InterpreterReconfirmToInterpretersAssigned = 32,
        InterpreterReconfirmToNew = 33
    }
}
