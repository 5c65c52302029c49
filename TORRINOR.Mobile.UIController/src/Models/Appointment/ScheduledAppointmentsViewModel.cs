/*
 * Drives the scheduled appointments screen: today's calls, the total count and the next scheduled
 * call, plus joining, leaving, completing and starting that next call. Load fetches the count, the
 * list and the next call in turn from the scheduled call service, and a guard lets only one load
 * run at a time. LoadFromServer first invalidates the service caches so that Load gets fresh data.
 * Join, leave and complete each run as a UI-blocking process and reload on success. Two
 * update-service events trigger a full server reload on the main thread; they are subscribed in
 * the constructor and removed in Destroy.
 */
namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using Xamarin.Essentials;

    using TORRINOR.Mobile.Common;
    using TORRINOR.Mobile.Common.Enums;
    using TORRINOR.Mobile.Domain.Models.ScheduledCall;
    using TORRINOR.Mobile.Domain.Services.Interfaces;
    using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
    using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
    using TORRINOR.Mobile.Infrastructure.Common.Other;
    using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
    using TORRINOR.Mobile.UIController.Controllers.Interfaces;
    using TORRINOR.Mobile.UIController.Factories;
    using TORRINOR.Mobile.UIController.Helpers;
    using TORRINOR.Mobile.UIController.Models.Base;
    using TORRINOR.Mobile.UIController.Models.Dialogs;

    public class ScheduledAppointmentsViewModel : NorlaroViewModelBase
    {
        /// <summary>
        /// Identifier passed to the confirmation dialog factory for the end-appointment prompt.
        /// </summary>
        private const string CompleteScheduledCallDialogId = "CompleteScheduledCallDialogId";

        private readonly ISheduledCallService _scheduledCallService;
        private readonly IDateTimeProvider _dateTimeProvider;
        /// <summary>
        /// A GUID made once per instance and shared by join, leave and complete, so all three run
        /// under the same process key.
        /// </summary>
        private readonly string _appointmentActionProcessId;
        private readonly IUpdatesService _updatesService;
        private readonly ICultureInfoProvider _cultureInfoProvider;
        private readonly IImageStoreInfoService _imageStoreInfoService;

        private NextScheduledCallModel _nextScheduledCallModel;
        private int _scheduledCallsCount;
        private bool _isScheduledCallInProgress;

        /// <summary>
        /// Set while Load is fetching; a second Load that starts meanwhile returns at once instead
        /// of waiting.
        /// </summary>
        private bool _loading;

        /// <summary>
        /// Assigned from outside and may be null; TryMakeScheduledCall does nothing until it is
        /// set.
        /// </summary>
        public IClientCallStateManager ClientCallStateManager { get; set; }

        /// <summary>
        /// Each of these three setters raises PropertyChanged only when the value actually changes.
        /// </summary>
        public NextScheduledCallModel NextScheduledCallModel
        {
            get => this._nextScheduledCallModel;
            private set
            {
                if (this._nextScheduledCallModel == value)
                {
                    return;
                }

                this._nextScheduledCallModel = value;

                this.OnPropertyChanged(nameof(this.NextScheduledCallModel));
            }
        }

        public int ScheduledCallsCount
        {
            get => this._scheduledCallsCount;
            private set
            {
                if (this._scheduledCallsCount == value)
                {
                    return;
                }

                this._scheduledCallsCount = value;

                this.OnPropertyChanged(nameof(this.ScheduledCallsCount));
            }
        }

        public bool IsScheduledCallInProgress
        {
            get => this._isScheduledCallInProgress;
            private set
            {
                if (this._isScheduledCallInProgress == value)
                {
                    return;
                }

                this._isScheduledCallInProgress = value;

                this.OnPropertyChanged(nameof(this.IsScheduledCallInProgress));
            }
        }

        /// <summary>
        /// Joining needs a next call that is marked joinable and that the user has not joined yet.
        /// </summary>
        public bool CanJoinCall => this.NextScheduledCallModel != null && this.NextScheduledCallModel.CanJoin && !this.NextScheduledCallModel.IsJoined;

        public bool CanLeaveCall => this.NextScheduledCallModel != null && this.NextScheduledCallModel.IsJoined;

        /// <summary>
        /// A call can begin only once both the user and the interlocutor have joined.
        /// </summary>
        public bool CanBeginCall => this.NextScheduledCallModel != null && this.NextScheduledCallModel.IsJoined && this.NextScheduledCallModel.IsInterlocutorJoined;

        /// <summary>
        /// Completion is offered only after the joined call has been performed.
        /// </summary>
        public bool CanCompleteCall => this.NextScheduledCallModel != null && this.NextScheduledCallModel.IsJoined && this.NextScheduledCallModel.IsCallPerformed;

        private readonly object _loadingLock = new object();

        /// <summary>
        /// The list is locked while LoadScheduledCalls rebuilds it.
        /// </summary>
        public NotifiableList<ScheduledAppointmentItemModel> Appointments { get; private set; } =
            new NotifiableList<ScheduledAppointmentItemModel>();

        public ScheduledAppointmentsViewModel(
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IProcessStorage processStorage,
            ISheduledCallService scheduledCallService,
            IDateTimeProvider dateTimeProvider,
            IUpdatesService updatesService,
            IUserServiceAuthController userServiceAuthController,
            ICultureInfoProvider cultureInfoProvider,
            IImageStoreInfoService imageStoreInfoService)
            : base(validationContainer, dialogs, userService, processStorage, userServiceAuthController)
        {
            this._scheduledCallService = scheduledCallService;
            this._dateTimeProvider = dateTimeProvider;
            this._updatesService = updatesService;
            this._cultureInfoProvider = cultureInfoProvider;
            this._imageStoreInfoService = imageStoreInfoService;

            this._appointmentActionProcessId = Guid.NewGuid().ToString();

            // These handlers keep this instance referenced by the update service until Destroy
            // removes them.
            this._updatesService.ScheduledCallQuantityChanged += this.UpdatesSignalRServiceOnScheduledCallQuantityChanged;
            this._updatesService.NextScheduledCallChanged += this.UpdatesSignalRServiceOnNextScheduledCallChanged;
        }

        public override async Task Load()
        {
            await base.Load();

            // No fetch happens when the user is signed out, offline, or the update service is
            // disconnected, and the screen keeps its previous data.
            if (!this.UserService.IsAuthenticated ||
                !this.IsNetworkConnected ||
                !this._updatesService.IsConnected)
            {
                return;
            }

            // The lock makes checking and setting the flag one step, so two concurrent callers
            // cannot both start loading.
            lock (this._loadingLock)
            {
                if (this._loading)
                {
                    return;
                }

                this._loading = true;
            }

            this.ValidationContainer.Clear();

            try
            {
                // Fetches the count, then today's list, then the next call; the flag below reads
                // the next call, so that fetch must finish first.
                await this.LoadScheduledCallsCount();
                await this.LoadScheduledCalls();
                await this.LoadNextScheduledCall();

                // False when there is no next call.
                this.IsScheduledCallInProgress = this.NextScheduledCallModel != null && this.NextScheduledCallModel.CanJoin;
            }
            finally
            {
                // Reset without the lock; the flag is cleared even if a load step throws.
                this._loading = false;
            }
        }

        public async Task LoadFromServer()
        {
            // Clearing all three cached results makes the following Load go to the server. If
            // another Load is already running, the inner Load returns at once without refetching.
            this._scheduledCallService.InvalidateCachedTodayScheduledCalls();
            this._scheduledCallService.InvalidateCachedNextScheduledCall();
            this._scheduledCallService.InvalidateCachedScheduledCallsCount();

            await this.Load();
        }

        /// <summary>
        /// One button covers both directions: it joins when the call is joinable, and once joined
        /// it either offers completion or leaves.
        /// </summary>
        public async Task JoinOrLeaveScheduledCall()
        {
            if (this.CanJoinCall)
            {
                await this.JoinScheduledCall();
            }
            else if (this.CanLeaveCall)
            {
                // CanCompleteCall reads possibly cached state, so when it is false the next call
                // is refetched to see whether the call has since been performed.
                if (!this.CanCompleteCall)
                {
                    this._scheduledCallService.InvalidateCachedNextScheduledCall();
                    await this.LoadNextScheduledCall();
                }

                // Rechecked after the refresh; if the refetch returned no call, this is false and
                // the leave path runs.
                if (this.CanCompleteCall)
                {
                    this.ShowCompleteScheduledCallDialog();
                }
                else
                {
                    await this.LeaveScheduledCall();
                }
            }
        }

        public async Task TryMakeScheduledCall()
        {
            if (this.ClientCallStateManager == null)
            {
                return;
            }

            if (!this.CanBeginCall)
            {
                return;
            }

            // Passes the inverse of the next call's IsOPI flag together with its client company
            // id.
            await this.ClientCallStateManager.MakeScheduledCall(!this.NextScheduledCallModel.IsOPI, this.NextScheduledCallModel.ClientCompanyId);

            ValidationHelper.CheckOrShowError();
        }

        public override void Destroy()
        {
            this._updatesService.ScheduledCallQuantityChanged -= this.UpdatesSignalRServiceOnScheduledCallQuantityChanged;
            this._updatesService.NextScheduledCallChanged -= this.UpdatesSignalRServiceOnNextScheduledCallChanged;

            base.Destroy();
        }

        private async Task JoinScheduledCall()
        {
            if (!this.UserService.IsAuthenticated || !this.IsNetworkConnected)
            {
                return;
            }

            await this.StartUIBlockingProcessIfNeeded(this._appointmentActionProcessId, async () =>
            {
                this.ValidationContainer.Clear();

                // Success is judged by an empty validation container afterwards, which is why the
                // container is cleared before the request.
                await this._scheduledCallService.JoinAsync(this.NextScheduledCallModel.AppointmentId);

                if (this.ValidationContainer.IsEmpty)
                {
                    // Only the next-call cache is dropped, so the count and the list may still
                    // come from cache in the reload.
                    this._scheduledCallService.InvalidateCachedNextScheduledCall();

                    await this.Load();
                }

                ValidationHelper.CheckOrShowError();
            });
        }

        private async Task LeaveScheduledCall()
        {
            if (!this.UserService.IsAuthenticated || !this.IsNetworkConnected)
            {
                return;
            }

            await this.StartUIBlockingProcessIfNeeded(this._appointmentActionProcessId, async () =>
            {
                this.ValidationContainer.Clear();

                await this._scheduledCallService.LeaveAsync();

                if (this.ValidationContainer.IsEmpty)
                {
                    this._scheduledCallService.InvalidateCachedNextScheduledCall();

                    await this.Load();
                }

                ValidationHelper.CheckOrShowError();
            });
        }

        private void ShowCompleteScheduledCallDialog()
        {
            string msg = null;

            // The prompt's detail line differs between the Interpreter application type and all
            // others.
            if (ApplicationSettings.ApplicationType == ApplicationType.Interpreter)
            {
                msg = "You will not be able to rejoin the meeting room.";
            }
            else
            {
                msg = "Your interpreter will be free to take other calls.";
            }

            // Only the confirm action is wired, under the "End" caption; the remaining arguments
            // are passed as null.
            ConfirmationDialogModel.Create(CompleteScheduledCallDialogId)
                .Show(
                    "Are you sure you would like to end appointment?",
                    msg,
                    async () => { await this.CompleteScheduledCall(); },
                    "End",
                    null,
                    null);
        }

        private async Task CompleteScheduledCall()
        {
            if (!this.UserService.IsAuthenticated || !this.IsNetworkConnected)
            {
                return;
            }

            // Checked before the process starts because the completion request needs the next
            // call's appointment id.
            if (this.NextScheduledCallModel == null)
            {
                return;
            }

            await this.StartUIBlockingProcessIfNeeded(this._appointmentActionProcessId, async () =>
            {
                this.ValidationContainer.Clear();

                await this._scheduledCallService.CompleteAsync(this.NextScheduledCallModel.AppointmentId);

                if (this.ValidationContainer.IsEmpty)
                {
                    // On success all three caches are invalidated, so the list, the count and the
                    // next call are all refetched.
                    await this.LoadFromServer();
                }

                ValidationHelper.CheckOrShowError();
            });
        }

        private async Task LoadScheduledCalls()
        {
            var scheduledCalls = await this._scheduledCallService.GetTodayScheduledCalls().GetResultAsync();

            // The lock serialises rebuilds of the list, and a null result empties it rather than
            // keeping stale rows.
            lock (this.Appointments)
            {
                if (scheduledCalls != null)
                {
                    this.Appointments.Reset(
                        scheduledCalls.Select(x => new ScheduledAppointmentItemModel(x, this._dateTimeProvider, this._cultureInfoProvider)));
                }
                else
                {
                    this.Appointments.Clear();
                }
            }
        }

        private async Task LoadScheduledCallsCount()
        {
            this.ScheduledCallsCount = await this._scheduledCallService.GetScheduledCallsCount().GetResultAsync();
        }

        private async Task LoadNextScheduledCall()
        {
            var nextScheduledCall = await this._scheduledCallService.GetNextScheduledCall().GetResultAsync();

            // A null result clears the model, which turns all four Can flags false.
            if (nextScheduledCall != null)
            {
                this.NextScheduledCallModel = new NextScheduledCallModel(
                    nextScheduledCall,
                    this._dateTimeProvider,
                    this._cultureInfoProvider,
                    this._imageStoreInfoService);
            }
            else
            {
                this.NextScheduledCallModel = null;
            }
        }

        private void UpdatesSignalRServiceOnNextScheduledCallChanged(object sender, System.EventArgs e)
        {
            // Queues the full reload and the error check on the main thread, where the property
            // changes it raises are made.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await this.LoadFromServer();
                ValidationHelper.CheckOrShowError();
            });
        }

        /// <summary>
        /// Runs the same full reload as the next-call handler, so a count change also refreshes the
        /// list and the next call.
        /// </summary>
        private void UpdatesSignalRServiceOnScheduledCallQuantityChanged(object sender, System.EventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await this.LoadFromServer();
                ValidationHelper.CheckOrShowError();
            });
        }
    }
}
