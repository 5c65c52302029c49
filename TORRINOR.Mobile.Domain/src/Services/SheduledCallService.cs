/*
 * Keeps the signed-in user's scheduled-call data (today's call list, the next upcoming call and a
 * call count) in a repository and hands it out through cached methods built in the constructor.
 * Each cached method pairs an update routine with a read routine. The update routine asks the REST
 * service, runs the result through the API model processor and writes the repository under a write
 * lock. The read routine reads the repository under a read lock. A sign-out handler clears the
 * repository and bumps a counter so that any update still in flight drops its result, while join,
 * leave and complete each send one request on a background task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.DataAccess.Repositories;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Domain.Models.ScheduledCall;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Cache;
using TORRINOR.Mobile.Infrastructure.Common.Cache.Helpers;

namespace TORRINOR.Mobile.Domain.Services
{
    public class SheduledCallService : ISheduledCallService
    {
        /// <summary>
        /// Guards every read and write of the repository data: the update routines and the sign-out
        /// handler take the write lock, and the cached readers take the read lock.
        /// </summary>
        private readonly System.Threading.ReaderWriterLockSlim _scheduledCallRWLock = new System.Threading.ReaderWriterLockSlim();

        /// <summary>
        /// Counts sign-outs; an update reads it before its request and writes only if it is
        /// unchanged afterwards. It is incremented only while the write lock is held.
        /// </summary>
        private int _signOutCount;

        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly IScheduledCallDataRepository _scheduledCallDataRepository;
        private readonly IRestService _restService;
        private readonly IUserService _userService;

        private readonly CachedMethod<int> _getScheduledCallsCountMethod;
        private readonly CachedMethod<IList<ScheduledCall>> _getTodayScheduledCallsMethod;
        private readonly CachedMethod<NextScheduledCall> _getNextScheduledCallMethod;

        public SheduledCallService(IApiModelProcessor apiModelProcessor, IScheduledCallDataRepository scheduledCallDataRepository, IUserService userService,
            IRestService restService)
        {
            _userService = userService;
            _apiModelProcessor = apiModelProcessor;
            _scheduledCallDataRepository = scheduledCallDataRepository;
            _restService = restService;

            _userService.UserSignOut += UserServiceOnUserSignOut;

            // Each wrapper is built from an update routine and a reader of the stored value,
            // passed to CacheHelper.Wrap together with the 60000 argument.
            _getScheduledCallsCountMethod = CacheHelper.Wrap(60000, UpdateSheduledCallsCount, GetCachedScheduledCallsCount);
            _getTodayScheduledCallsMethod = CacheHelper.Wrap(60000, UpdateTodayScheduledCalls, GetCachedTodayScheduledCalls);
            // Passes the today-calls method's id and the same UpdateTodayScheduledCalls routine,
            // since that one request fills both the call list and the next call in the repository.
            _getNextScheduledCallMethod = CacheHelper.Wrap(_getTodayScheduledCallsMethod.MethodId, 60000, UpdateTodayScheduledCalls, GetCachedNextScheduledCall);
        }

        /// <summary>
        /// Returns the wrapper itself rather than a value, so every caller of this service instance
        /// shares the same cached method.
        /// </summary>
        public CachedMethod<int> GetScheduledCallsCount()
        {
            return _getScheduledCallsCountMethod;
        }

        public CachedMethod<IList<ScheduledCall>> GetTodayScheduledCalls()
        {
            return _getTodayScheduledCallsMethod;
        }

        public CachedMethod<NextScheduledCall> GetNextScheduledCall()
        {
            return _getNextScheduledCallMethod;
        }

        public void InvalidateCachedScheduledCallsCount()
        {
            // Only the wrapper's InvalidateCache is called; this service leaves the repository
            // values as they are until the next update or sign-out.
            _getScheduledCallsCountMethod.InvalidateCache();
        }

        public void InvalidateCachedTodayScheduledCalls()
        {
            _getTodayScheduledCallsMethod.InvalidateCache();
        }

        public void InvalidateCachedNextScheduledCall()
        {
            _getNextScheduledCallMethod.InvalidateCache();
        }

        public Task JoinAsync(int id)
        {
            // The blocking REST call runs on a task from Task.Factory; with no authenticated user
            // the task completes without sending anything. The bool from Process is discarded, so
            // the returned Task only signals completion.
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                    return;

                var apiRequestResult = _restService.ScheduledCallJoin(id);
                _apiModelProcessor.Process(apiRequestResult);
            });
        }

        public Task LeaveAsync()
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                    return;

                var apiRequestResult = _restService.ScheduledCallLeave();
                _apiModelProcessor.Process(apiRequestResult);
            });
        }

        public Task CompleteAsync(int appointmentId)
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                    return;

                // Completing a call is sent as an appointment action with the Complete trigger,
                // not through a scheduled-call request.
                var apiRequestResult = _restService.AppointmentAction(new Api.Models.Appointment.AppointmentActionModel
                {
                    AppointmentId = appointmentId,
                    Action = AppointmentTriggerEnum.Complete
                });

                _apiModelProcessor.Process(apiRequestResult);
            });
        }

        private void UpdateTodayScheduledCalls()
        {
            // The sign-out count is read before the authentication check and the request, so a
            // sign-out at any later point makes the comparison under the write lock fail.
            var signOutCount = System.Threading.Volatile.Read(ref _signOutCount);
            if (!_userService.IsAuthenticated)
                return;

            var apiRequestResult = _restService.ScheduledCallGetTodayScheduledCalls();
            var success = _apiModelProcessor.Process(apiRequestResult);

            // The request runs before the lock is taken, so readers are not held up while it runs;
            // only the repository write is locked.
            _scheduledCallRWLock.EnterWriteLock();
            try
            {
                // If a sign-out happened while the request was running, the result belongs to the
                // previous user and is dropped. Example: this call reads 0, sign-out raises the
                // count to 1 and clears the repository, so 0 != 1 and nothing is written.
                if (signOutCount != _signOutCount)
                    return;

                // The list is cleared before the success check, so a failed request leaves an
                // empty list while the next call and the count keep their old values.
                _scheduledCallDataRepository.GetOrCreate().ScheduledCalls.Clear();

                if (success)
                {
                    // On success the next call is always overwritten: copied field by field from
                    // the response when present, otherwise set to null.
                    if (apiRequestResult.Data?.NextScheduledCallInfo != null)
                    {
                        _scheduledCallDataRepository.GetOrCreate().NextSheduledCall = new NextScheduledCall
                        {
                            AppointmentId = apiRequestResult.Data.NextScheduledCallInfo.AppointmentId,
                            AccountUniqueId = apiRequestResult.Data.NextScheduledCallInfo.AccountUniqueId,
                            CompanyName = apiRequestResult.Data.NextScheduledCallInfo.CompanyName,
                            Date = apiRequestResult.Data.NextScheduledCallInfo.Date,
                            ServiceType = apiRequestResult.Data.NextScheduledCallInfo.ServiceType,
                            LanguageTo = apiRequestResult.Data.NextScheduledCallInfo.LangTo,
                            LanguageFrom = apiRequestResult.Data.NextScheduledCallInfo.LangFrom,
                            Duration = apiRequestResult.Data.NextScheduledCallInfo.Duration,
                            IsOPI = apiRequestResult.Data.NextScheduledCallInfo.IsOPI,
                            IsJoined = apiRequestResult.Data.NextScheduledCallInfo.IsJoined,
                            CanJoin = apiRequestResult.Data.NextScheduledCallInfo.CanJoin,
                            IsFirstTimeHostJoined = apiRequestResult.Data.NextScheduledCallInfo.IsFirstTimeHostJoined,
                            InterlocutorId = apiRequestResult.Data.NextScheduledCallInfo.Interlocutor.InterlocutorId,
                            IsInterlocutorJoined = apiRequestResult.Data.NextScheduledCallInfo.Interlocutor.IsJoined,
                            InterlocutorRequiredName = apiRequestResult.Data.NextScheduledCallInfo.Interlocutor.RequiredName,
                            IsCallPerformed = apiRequestResult.Data.NextScheduledCallInfo.IsCallPerformed,
                            ClientCompanyId = apiRequestResult.Data.NextScheduledCallInfo.ClientCompanyId,
                            InterlocutorImageKey = apiRequestResult.Data.NextScheduledCallInfo.Interlocutor.ImageKey
                        };
                    }
                    else
                    {
                        _scheduledCallDataRepository.GetOrCreate().NextSheduledCall = null;
                    }

                    if (apiRequestResult.Data?.ScheduledCallAppointments != null)
                    {
                        if (apiRequestResult.Data?.ScheduledCallAppointments.Appointments != null)
                        {
                            // Each appointment becomes a ScheduledCall carrying only id, subject,
                            // state, start and end.
                            _scheduledCallDataRepository.GetOrCreate().ScheduledCalls.AddRange(
                                apiRequestResult.Data.ScheduledCallAppointments.Appointments.Select(x => new ScheduledCall
                                {
                                    Id = x.AppointmentId,
                                    Subject = x.Subject,
                                    AppointmentStateId = x.StateId,
                                    Start = x.Start,
                                    End = x.End
                                }).ToList());
                        }
                    }
                    else
                        _scheduledCallDataRepository.GetOrCreate().ScheduledCalls.Clear();
                }
            }
            finally
            {
                _scheduledCallRWLock.ExitWriteLock();
            }
        }

        private void UpdateSheduledCallsCount()
        {
            // Same sign-out guard as UpdateTodayScheduledCalls; a failed request or a sign-out
            // during the request leaves the stored count unchanged.
            var signOutCount = System.Threading.Volatile.Read(ref _signOutCount);
            if (!_userService.IsAuthenticated)
                return;

            var apiRequestResult = _restService.ScheduledCallGetQuantity();
            var success = _apiModelProcessor.Process(apiRequestResult);
            _scheduledCallRWLock.EnterWriteLock();
            try
            {
                if (success && signOutCount == _signOutCount)
                {
                    _scheduledCallDataRepository.GetOrCreate().SheduledCallsCount = apiRequestResult.Data.Quantity;
                }
            }
            finally
            {
                _scheduledCallRWLock.ExitWriteLock();
            }
        }

        private IList<ScheduledCall> GetCachedTodayScheduledCalls()
        {
            List<ScheduledCall> cachedScheduledCalls = null;

            _scheduledCallRWLock.EnterReadLock();
            try
            {
                // This returns a copy of the repository's list, taken while the read lock is held.
                cachedScheduledCalls = _scheduledCallDataRepository.GetOrCreate().ScheduledCalls?.ToList();
            }
            finally
            {
                _scheduledCallRWLock.ExitReadLock();
            }

            // A null list in the repository comes back as a new empty list, so callers of the
            // cached method never get null.
            return cachedScheduledCalls ?? new List<ScheduledCall>();
        }

        private NextScheduledCall GetCachedNextScheduledCall()
        {
            NextScheduledCall nextScheduledCall = null;

            _scheduledCallRWLock.EnterReadLock();
            try
            {
                nextScheduledCall = _scheduledCallDataRepository.GetOrCreate().NextSheduledCall;
            }
            finally
            {
                _scheduledCallRWLock.ExitReadLock();
            }

            return nextScheduledCall;
        }

        private int GetCachedScheduledCallsCount()
        {
            var count = 0;

            _scheduledCallRWLock.EnterReadLock();
            try
            {
                count = _scheduledCallDataRepository.GetOrCreate().SheduledCallsCount;
            }
            finally
            {
                _scheduledCallRWLock.ExitReadLock();
            }

            return count;
        }

        private void UserServiceOnUserSignOut(object sender, EventArgs e)
        {
            // Incrementing and clearing under the write lock means an update either writes before
            // this runs or sees the new count afterwards and skips its write.
            _scheduledCallRWLock.EnterWriteLock();
            try
            {
                _signOutCount++;
                _scheduledCallDataRepository.Clear();
            }
            finally
            {
                _scheduledCallRWLock.ExitWriteLock();
            }
        }
    }
}
