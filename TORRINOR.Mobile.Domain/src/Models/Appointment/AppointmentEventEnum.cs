/*
 * Names the kinds of appointment history events, numbered 1 to 64 with no gaps. Every member
 * carries an explicit number, so the values do not depend on declaration order. A new event needs
 * a number not already taken, because C# lets two members share a value without complaint. The
 * System namespace is imported for the Obsolete attribute on one member.
 */
using System;

namespace TORRINOR.Mobile.Domain.Models.Appointment
{
    public enum AppointmentEventEnum
    {
        /// <summary>
        /// Numbering starts at 1, so default(AppointmentEventEnum), which is 0, matches no member.
        /// </summary>
        Created = 1,
        InterpretersAssigned = 2,
        InterpretersReady = 3,
        InterpretersScheduled = 4,
        PreStartNotification = 5,
        StartInTimeConfirmed = 6,
        StartOverTimeConfirmed = 7,
        EndInTimeConfirmed = 8,
        EndOverTimeConfirmed = 9,
        Cancelled = 10,
        InterpreterAdded = 11,
        /// <summary>
        /// Kept at number 12 while marked obsolete, so the value 12 still maps to a named member
        /// and any new use is flagged at build time.
        /// </summary>
        [Obsolete]
        InterpreterInvited = 12,
        InProgress = 13,
        Completed = 14,
        Changed = 15,
        ParticipationCanceled = 16,
        InterpreterDeclined = 17,
        Revisioned = 18,
        FileUploaded = 19,
        FileDeleted = 20,
        FileEdited = 21,
        InterpreterTimeConflict = 22,
        InterpreterRejected = 23,
        InterpreterRemoved = 24,
        NoteAdded = 25,
        Scheduled = 26,
        ScheduledInterpreterRejected = 27,
        ScheduledInterpreterParticipationCanceled = 28,
        StartTimeConfirmed = 29,
        EndTimeConfirmed = 30,
        ExpenseAdded = 31,
        ExpenseModified = 32,
        ExpenseDeleted = 33,
        Clone = 34,
        CreatedAsClone = 35,
        Archived = 36,
        TimeRevisionCompleted = 37,
        TimeConfirmedByAdmin = 38,
        Approved = 39,
        CallNotification = 40,
        CompletedManually = 41,
        StartTimeRevised = 42,
        EndTimeRevised = 43,
        ScheduledInterpreterConfirmed = 44,
        InterpreterAutoAdded = 45,
        InterpretersAutoAssigned = 46,
        InterpretersAutoScheduled = 47,
        SeriesChanged = 48,
        ScheduledInterpreterAutoRejected = 49,
        InterpreterAutoRemoved = 50,
        AppointmentChanged = 51,
        AppointmentChangedOpportunityLost = 52,
        AppointmentChangedReconfirmRequired = 53,
        SeriesCancelled = 54,
        SignatureAdded = 55,
        InterpreterConfirmedOnBehalf = 56,
        SignatureRemoved = 57,
        SignatureRequired = 58,
        ClientExpenseAdded = 59,
        ClientExpenseModified = 60,
        ClientExpenseDeleted = 61,
        DigitalSignatureAdded = 62,
        RestrictedScheduledAppointmentCancellation = 63,
        InterpreterDoubleBooked = 64
    }
}
