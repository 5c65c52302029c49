/*
 * Serves an interpreter's appointments from a locked repository and from direct server calls.
 * UpdateAppointments fetches everything once and rebuilds the repository under _dataLock. Five
 * cached wrappers read that repository back, each filtered through the static Phases table.
 * Paging, detail and action methods run on worker tasks and check authentication first: when
 * signed out they return null or do nothing and never contact the server. An action the processor
 * accepts invalidates all cached lists, and signing out empties the repository.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models;
using TORRINOR.Mobile.Domain.Api.Models.Appointment;
using TORRINOR.Mobile.Domain.DataAccess.Repositories;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Domain.Services.Enums;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Cache;
using TORRINOR.Mobile.Infrastructure.Common.Cache.Helpers;
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;

namespace TORRINOR.Mobile.Domain.Services
{
    /// <summary>
    /// The interpreter's appointments. The four phase lists share one cached fetch kept in the
    /// repository; paged lists, details and actions go to the server each time.
    /// </summary>
    public class AppointmentService : IAppointmentService
    {
        /// <summary>
        /// Which appointment states and interpreter statuses make up each phase.
        /// </summary>
        private static readonly (AppointmentPhaseEnum Phase, AppointmentFilterSpec Spec)[] Phases =
        {
            (AppointmentPhaseEnum.Invitations, new AppointmentFilterSpec(
                new[] { AppointmentStateEnum.InterpretersAssigned, AppointmentStateEnum.InterpretersReady },
                new[] { AppointmentInterpreterStatusEnum.Invited, AppointmentInterpreterStatusEnum.Assigned, AppointmentInterpreterStatusEnum.AssignedAndNotificated })),
            (AppointmentPhaseEnum.Accepted, new AppointmentFilterSpec(
                new[] { AppointmentStateEnum.InterpretersAssigned, AppointmentStateEnum.InterpretersReady },
                new[] { AppointmentInterpreterStatusEnum.Confirmed, AppointmentInterpreterStatusEnum.ConfirmedOnBehalf })),
            (AppointmentPhaseEnum.Confirmed, new AppointmentFilterSpec(
                new[] { AppointmentStateEnum.Scheduled },
                new[] { AppointmentInterpreterStatusEnum.Scheduled, AppointmentInterpreterStatusEnum.ScheduledAndNotificated })),
            (AppointmentPhaseEnum.InProgress, new AppointmentFilterSpec(
                new[] { AppointmentStateEnum.InProgress },
                new[] { AppointmentInterpreterStatusEnum.Scheduled, AppointmentInterpreterStatusEnum.ScheduledAndNotificated }))
        };

        /// <summary>
        /// Guards the repository. The refill in UpdateAppointments, the reads in
        /// GetCachedAppointments and the clear on sign-out all take this lock, so a reader never
        /// sees a half-rebuilt set.
        /// </summary>
        private readonly object _dataLock = new object();
        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly IAppointmentRepository _appointmentRepository;
        private readonly IUserService _userService;
        private readonly IRestService _restService;

        /// <summary>
        /// The five wrappers share one method id and the same 60000 value, so they are refreshed
        /// and invalidated as a group.
        /// </summary>
        private readonly CachedMethod<IList<Appointment>> _getInvitationAppointmentsMethod;
        private readonly CachedMethod<IList<Appointment>> _getAcceptedAppointmentsMethod;
        private readonly CachedMethod<IList<Appointment>> _getConfirmedAppointmentsMethod;
        private readonly CachedMethod<IList<Appointment>> _getInProgressAppointmentsMethod;
        private readonly CachedMethod<bool> _hasInProgressAppointmentsMethod;

        /// <summary>
        /// Subscribes to sign-out and builds the wrappers. The Invitations wrapper must be created
        /// first, because its id is what the other four reuse.
        /// </summary>
        public AppointmentService(IApiModelProcessor apiModelProcessor, IAppointmentRepository appointmentRepository,
            IUserService userService, IRestService restService)
        {
            _apiModelProcessor = apiModelProcessor;
            _appointmentRepository = appointmentRepository;
            _userService = userService;
            _restService = restService;

            // On sign-out the stored appointments are dropped, so any list read afterwards comes
            // from an empty repository until the next fetch.
            _userService.UserSignOut += UserServiceOnUserSignOut;

            // All five share one method id, as one REST response fills every list.
            _getInvitationAppointmentsMethod = CacheHelper.Wrap(60000, UpdateAppointments, () => GetCachedAppointments(AppointmentPhaseEnum.Invitations));
            // The id is read from the first wrapper and passed to the other four Wrap calls, so
            // they do not get ids of their own.
            var methodId = _getInvitationAppointmentsMethod.MethodId;
            _getAcceptedAppointmentsMethod = CacheHelper.Wrap(methodId, 60000, UpdateAppointments, () => GetCachedAppointments(AppointmentPhaseEnum.Accepted));
            _getConfirmedAppointmentsMethod = CacheHelper.Wrap(methodId, 60000, UpdateAppointments, () => GetCachedAppointments(AppointmentPhaseEnum.Confirmed));
            _getInProgressAppointmentsMethod = CacheHelper.Wrap(methodId, 60000, UpdateAppointments, () => GetCachedAppointments(AppointmentPhaseEnum.InProgress));
            // Uses the same filter as the in-progress list, reduced to whether it has any item; an
            // empty repository gives false.
            _hasInProgressAppointmentsMethod = CacheHelper.Wrap(methodId, 60000, UpdateAppointments, () => GetCachedAppointments(AppointmentPhaseEnum.InProgress).Count > 0);
        }

        /// <summary>
        /// Maps a detailed appointment to a phase by copying its state and interpreter status into
        /// a bare Appointment and testing it against each Phases entry in table order; the first
        /// match wins. With the table as listed, state Scheduled with status
        /// ScheduledAndNotificated falls under Confirmed only. State InProgress with status Invited
        /// matches no entry, so the result is null.
        /// </summary>
        public AppointmentPhaseEnum? GetAppointmentPhase(AppointmentInfoModel appointment)
        {
            var item = new Appointment
            {
                AppointmentStateId = appointment.AppointmentStateId,
                AppointmentInterpreterStatusId = appointment.AppointmentInterpreterStatusId
            };
            // Projecting to the nullable enum before FirstOrDefault makes an unmatched appointment
            // yield null instead of the enum's first value.
            return Phases.Where(x => x.Spec.IsSatisfiedBy(item)).Select(x => (AppointmentPhaseEnum?)x.Phase).FirstOrDefault();
        }

        /// <summary>
        /// Returns the same wrapper instance on every call rather than a fresh list.
        /// </summary>
        public CachedMethod<IList<Appointment>> GetInvitationAppointments()
        {
            return _getInvitationAppointmentsMethod;
        }

        public CachedMethod<IList<Appointment>> GetAcceptedAppointments()
        {
            return _getAcceptedAppointmentsMethod;
        }

        public CachedMethod<IList<Appointment>> GetConfirmedAppointments()
        {
            return _getConfirmedAppointmentsMethod;
        }

        public CachedMethod<IList<Appointment>> GetInProgressAppointments()
        {
            return _getInProgressAppointmentsMethod;
        }

        /// <summary>
        /// A bool wrapper over the in-progress filter that rides on the same shared fetch as the
        /// four lists.
        /// </summary>
        public CachedMethod<bool> HasInProgressAppointments()
        {
            return _hasInProgressAppointmentsMethod;
        }

        /// <summary>
        /// Paging happens on the server: each call sends the given page size and index, and nothing
        /// is cached.
        /// </summary>
        public Task<AppointmentsPagerModel> GetActionRequiredAppointments(int pageSize, int pageIndex)
        {
            return GetPage(pageSize, pageIndex, _restService.AppointmentGetActionRequiredAppointments);
        }

        /// <summary>
        /// Same as the action-required page but for past appointments; only the REST endpoint
        /// differs.
        /// </summary>
        public Task<AppointmentsPagerModel> GetPastAppointments(int pageSize, int pageIndex)
        {
            return GetPage(pageSize, pageIndex, _restService.AppointmentGetPastAppointments);
        }

        /// <summary>
        /// Send also runs this after every change the server accepts.
        /// </summary>
        public void InvalidateCachedAppointments()
        {
            // The shared method id makes this drop every list.
            _getInvitationAppointmentsMethod.InvalidateCache();
        }

        /// <summary>
        /// Fetches one appointment on a worker task. It gives null when signed out or when the
        /// processor rejects the result, so callers must handle null.
        /// </summary>
        public Task<AppointmentInfoModel> GetAppointment(int appointmentId)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                    return null;

                var apiResult = _restService.AppointmentGetAppointment(appointmentId);
                return _apiModelProcessor.Process(apiResult) ? apiResult.Data : null;
            });
        }

        /// <summary>
        /// Accept, decline, cancel participation and end all go through SendAction and differ only
        /// in the trigger they send.
        /// </summary>
        public Task AcceptByInterpreter(int appointmentId)
        {
            return SendAction(appointmentId, AppointmentTriggerEnum.InterpreterAgreed);
        }

        public Task DeclineByInterpreter(int appointmentId)
        {
            return SendAction(appointmentId, AppointmentTriggerEnum.InterpreterDeclined);
        }

        public Task CancelParticipation(int appointmentId)
        {
            return SendAction(appointmentId, AppointmentTriggerEnum.InterpreterCanceled);
        }

        /// <summary>
        /// Posts to the scheduled-participation endpoint, whereas Cancel below uses
        /// AppointmentCancel. Both send the same reason model, with OtherReason passed through as
        /// given.
        /// </summary>
        public Task CancelScheduledParticipation(int appointmentId, AppointmentCancelReasonEnum reason, string otherReason)
        {
            return Send(() => _restService.AppointmentCancelScheduledParticipation(new AppointmentCancelModel
            {
                AppointmentId = appointmentId,
                Reason = reason,
                OtherReason = otherReason
            }));
        }

        public Task Cancel(int appointmentId, AppointmentCancelReasonEnum reason, string otherReason)
        {
            return Send(() => _restService.AppointmentCancel(new AppointmentCancelModel
            {
                AppointmentId = appointmentId,
                Reason = reason,
                OtherReason = otherReason
            }));
        }

        public Task End(int appointmentId)
        {
            return SendAction(appointmentId, AppointmentTriggerEnum.Complete);
        }

        /// <summary>
        /// Both times are passed through unchanged in a confirm-times model.
        /// </summary>
        public Task ConfirmTimes(int appointmentId, DateTime startTime, DateTime endTime)
        {
            return Send(() => _restService.AppointmentConfirmTimes(new AppointmentConfirmTimesModel
            {
                AppointmentId = appointmentId,
                StartTime = startTime,
                EndTime = endTime
            }));
        }

        /// <summary>
        /// The stream is read only when the REST call runs inside the task, so it must stay open
        /// until the returned task completes.
        /// </summary>
        public Task SendDigitalSignature(int appointmentId, int? userAccountId, string name, Stream file)
        {
            return Send(() => _restService.AppointmentUploadSignature(appointmentId, userAccountId, name, file));
        }

        /// <summary>
        /// Wraps a trigger into an action model for the generic action endpoint.
        /// </summary>
        private Task SendAction(int appointmentId, AppointmentTriggerEnum action)
        {
            return Send(() => _restService.AppointmentAction(new AppointmentActionModel
            {
                AppointmentId = appointmentId,
                Action = action
            }));
        }

        /// <summary>
        /// Runs a change on the server; once accepted the cached lists are stale.
        /// </summary>
        private Task Send(Func<ApiResult> request)
        {
            // The request delegate runs only inside the task and after the authentication check. A
            // signed-out call completes without reaching the server.
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                    return;

                // Invalidation happens only when Process reports success; a rejected change leaves
                // the cached lists untouched.
                if (_apiModelProcessor.Process(request()))
                    InvalidateCachedAppointments();
            });
        }

        /// <summary>
        /// Shared paging helper. It builds a query from the page size and index with no sort
        /// direction, runs the given endpoint on a worker task, and returns the data or null.
        /// </summary>
        private Task<AppointmentsPagerModel> GetPage(int pageSize, int pageIndex,
            Func<QueryModel, ApiResult<AppointmentsPagerModel>> request)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                    return null;

                var apiResult = request(new QueryModel
                {
                    PageSize = pageSize,
                    PageIndex = pageIndex,
                    SortDirection = SortDirectionEnum.None
                });
                return _apiModelProcessor.Process(apiResult) ? apiResult.Data : null;
            });
        }

        /// <summary>
        /// Refetch used by all five cached wrappers; when signed in and the result is accepted, it
        /// replaces the repository contents wholesale. A signed-out or rejected fetch returns early
        /// and keeps the previous data.
        /// </summary>
        private void UpdateAppointments()
        {
            if (!_userService.IsAuthenticated)
                return;

            var apiResult = _restService.AppointmentGetAppointments();
            if (!_apiModelProcessor.Process(apiResult))
                return;

            // The REST call runs outside the lock and only the clear-and-refill is locked, so
            // readers wait for the copy, not for the network.
            lock (_dataLock)
            {
                // The clear comes before the null check, so an accepted result with no appointment
                // list empties every phase list.
                _appointmentRepository.Clear();
                if (apiResult.Data?.Appointments != null)
                {
                    // Copies each API item into a domain Appointment field by field. Location
                    // becomes null when the API sends none; otherwise its StreetAddress goes into
                    // AddressLine1.
                    _appointmentRepository.Add(apiResult.Data.Appointments.Select(x => new Appointment
                    {
                        Id = x.Id,
                        AccountUniqueIdString = x.AccountUniqueIdString,
                        AppointmentStateId = x.AppointmentStateId,
                        AppointmentInterpreterStatusId = x.AppointmentInterpreterStatusId,
                        StartTime = x.StartTime,
                        Duration = x.Duration,
                        Subject = x.Subject,
                        Requestor = x.Requestor,
                        RequestorCompanyName = x.RequestorCompanyName,
                        CommunicationTypeId = x.CommunicationTypeId,
                        Location = x.Location == null ? null : new Address
                        {
                            DisplayName = x.Location.DisplayName,
                            AddressLine1 = x.Location.StreetAddress,
                            AddressLine2 = x.Location.AddressLine2,
                            City = x.Location.City,
                            CountryId = x.Location.CountryId,
                            Latitude = x.Location.Latitude,
                            Longitude = x.Location.Longitude
                        },
                        Company = x.Company,
                        CompanyImageUrl = x.CompanyImageUrl
                    }).ToList());
                }
            }
        }

        /// <summary>
        /// Looks up the phase's spec in Phases and returns a new list built under the lock. First
        /// would throw for a phase missing from Phases, but all four phases used here are listed.
        /// </summary>
        private IList<Appointment> GetCachedAppointments(AppointmentPhaseEnum phase)
        {
            var spec = Phases.First(x => x.Phase == phase).Spec;
            lock (_dataLock)
            {
                return _appointmentRepository.GetAll(spec).ToList();
            }
        }

        /// <summary>
        /// Empties the repository under the same lock as the readers and the refill.
        /// </summary>
        private void UserServiceOnUserSignOut(object sender, EventArgs e)
        {
            lock (_dataLock)
            {
                _appointmentRepository.Clear();
            }
        }
    }
}
