/*
 * Contract for appointment work: phase lookup, cached lists, paged queries and per-id actions. The
 * four phase lists and the in-progress flag come back as CachedMethod wrappers, with
 * InvalidateCachedAppointments beside them. Paged queries take pageSize and pageIndex. The two
 * cancel calls take a reason from AppointmentCancelReasonEnum plus free text.
 */
using TORRINOR.Mobile.Domain.Api.Models.Appointment;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Domain.Services.Enums;
using TORRINOR.Mobile.Infrastructure.Common.Cache;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IAppointmentService
    {
        /// <summary>
        /// The result is nullable, so callers must handle a null phase.
        /// </summary>
        AppointmentPhaseEnum? GetAppointmentPhase(AppointmentInfoModel appointment);

        CachedMethod<IList<Appointment>> GetInvitationAppointments();

        CachedMethod<IList<Appointment>> GetAcceptedAppointments();

        CachedMethod<IList<Appointment>> GetConfirmedAppointments();

        CachedMethod<IList<Appointment>> GetInProgressAppointments();

        CachedMethod<bool> HasInProgressAppointments();
        
        Task<AppointmentsPagerModel> GetActionRequiredAppointments(int pageSize, int pageIndex);

        Task<AppointmentsPagerModel> GetPastAppointments(int pageSize, int pageIndex);

        void InvalidateCachedAppointments();

        Task<AppointmentInfoModel> GetAppointment(int appointmentId);

        Task AcceptByInterpreter(int appointmentId);

        Task DeclineByInterpreter(int appointmentId);

        Task CancelParticipation(int appointmentId);
        
        Task CancelScheduledParticipation(int appointmentId, AppointmentCancelReasonEnum reason, string otherReason);

        Task Cancel(int appointmentId, AppointmentCancelReasonEnum reason, string otherReason);
        
        Task End(int appointmentId);

        Task ConfirmTimes(int appointmentId, DateTime startTime, DateTime endTime);

        /// <summary>
        /// userAccountId is nullable, and the signature arrives as a Stream together with a name.
        /// </summary>
        Task SendDigitalSignature(int appointmentId, int? userAccountId, string name, Stream file);
    }
}
