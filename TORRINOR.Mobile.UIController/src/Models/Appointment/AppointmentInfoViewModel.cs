/*
 * Loads one appointment by AppointmentId, copies its header fields, drops the consumer and subject
 * parts that its privacy list hides, and hands the same model to the General, Details, Uploads and
 * confirmation child view models. The action methods show a confirmation dialog, and RunAction
 * then sends the call under a UI-blocking process. After that it either reloads through Load or
 * raises AppointmentDeclined. While active it listens for new notes and counts those for this
 * appointment. Every entry point returns early when the user is not authenticated or the network
 * is down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Models.Appointment;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Domain.Models.Note;
using TORRINOR.Mobile.Domain.Services.Enums;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using TORRINOR.Mobile.UIController.Theming;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    /// <summary>
    /// One appointment as the interpreter sees it: header, General/Details/Uploads tabs, the
    /// confirm-and-sign panel and the actions the server allows, each run after a confirmation.
    /// </summary>
    public class AppointmentInfoViewModel : CallStateViewModelBase
    {
        private readonly IAppointmentService _appointmentService;
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly ICultureInfoProvider _cultureInfoProvider;

        /// <summary>
        /// Backing field of NewNotes; set from the server on each Fill and incremented for every
        /// matching live note in between.
        /// </summary>
        private int _newNotes;
        /// <summary>
        /// Copied from the last loaded appointment; before any load it is false, so accepting then
        /// needs no confirmation.
        /// </summary>
        private bool _interpreterUnavailable;

        /// <summary>
        /// Set by the caller before Load; the fetch and every action are sent with this id, and
        /// live notes are matched against it.
        /// </summary>
        public int AppointmentId { get; set; }

        public AppointmentInfoGeneralViewModel GeneralViewModel { get; }
        public AppointmentInfoDetailsViewModel DetailsViewModel { get; }
        public AppointmentUploadsViewModel UploadsViewModel { get; }
        public ConfirmAppointmentViewModel ConfirmAppointmentViewModel { get; }

        public string AccountUniqueId { get; private set; }
        /// <summary>
        /// With AccountUniqueId "A-17" this reads "APPOINTMENT #A-17".
        /// </summary>
        public string AppointmentIdFormated => $"APPOINTMENT #{AccountUniqueId}";

        public AppointmentStateEnum? AppointmentState { get; private set; }

        /// <summary>
        /// Example: InterpretersAssigned reads "broadcasted".
        /// </summary>
        public string AppointmentStateFormated => AppointmentState.Description();

        /// <summary>
        /// Null when the appointment is in none of the interpreter's phases.
        /// </summary>
        public AppointmentPhaseEnum? AppointmentPhase { get; private set; }

        public string Company { get; private set; }
        public string CompanyImageUrl { get; private set; }
        public string RequestorName { get; private set; }
        public string RequestorCompanyName { get; private set; }
        public string RequestorImageUrl { get; private set; }
        public AppointmentDateAndDuration DateAndDuration { get; private set; }

        /// <summary>
        /// Communication type and subject, e.g. "Onsite: Follow-up visit".
        /// </summary>
        public string Information { get; private set; }

        public string ConsumerType { get; private set; }

        /// <summary>
        /// The consumer's name, leaving out the parts privacy hides.
        /// </summary>
        public string ConsumerInformation { get; private set; }

        /// <summary>
        /// Replaced on every Fill; a null list from the server becomes empty, so JoinVisible can
        /// always call Contains.
        /// </summary>
        public IList<AppointmentPrivacyPropertyEnum> HiddenPrivacyProperties { get; private set; } = new List<AppointmentPrivacyPropertyEnum>();

        /// <summary>
        /// Only triggers that have a value become entries; CreateAction picks their labels.
        /// </summary>
        public IList<AppointmentActionModel> Actions { get; private set; } = new List<AppointmentActionModel>();

        public bool IsNoteActionAllowed { get; private set; }
        public bool IsExpenseActionAllowed { get; private set; }

        public bool ShowConfirmation => ConfirmAppointmentViewModel.ShouldConfirm;

        /// <summary>
        /// True once the uploads tab has at least one signature row.
        /// </summary>
        public bool ShowUploads => UploadsViewModel.Uploads.Count > 0;

        public int NewNotes
        {
            get => _newNotes;
            set
            {
                if (_newNotes == value)
                {
                    return;
                }

                _newNotes = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Raised after every load attempt; failures are left in the validation container.
        /// </summary>
        public event EventHandler AppointmentLoaded;

        public event EventHandler AppointmentDeclined;

        public AppointmentInfoViewModel(
            ICallFlowService callFlowService,
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IUpdatesService updatesService,
            IProcessStorage processStorage,
            IAppCallStateManager appCallStateManager,
            IConnectionController connectionController,
            IUserServiceAuthController userServiceAuthController,
            IAppointmentService appointmentService,
            IDateTimeProvider dateTimeProvider,
            ICultureInfoProvider cultureInfoProvider)
            : base(callFlowService, validationContainer, dialogs, userService, updatesService, processStorage,
                appCallStateManager, connectionController, userServiceAuthController)
        {
            _appointmentService = appointmentService;
            _dateTimeProvider = dateTimeProvider;
            _cultureInfoProvider = cultureInfoProvider;

            // The child view models are made once and reused for every load; this class destroys
            // the confirmation one in Destroy.
            GeneralViewModel = ModelFactory.Create<AppointmentInfoGeneralViewModel>();
            DetailsViewModel = ModelFactory.Create<AppointmentInfoDetailsViewModel>();
            UploadsViewModel = ModelFactory.Create<AppointmentUploadsViewModel>();
            ConfirmAppointmentViewModel = ModelFactory.Create<ConfirmAppointmentViewModel>();
        }

        public override void Activate()
        {
            // Keeps a second Activate from subscribing the note handler twice, which would count
            // each note twice.
            if (IsActivated)
            {
                return;
            }

            UpdatesService.NewNoteCreated += UpdatesServiceOnNewNoteCreated;
            base.Activate();
        }

        public override void Deactivate()
        {
            // Removing a handler that is not attached does nothing, so this holds even without a
            // prior Activate.
            UpdatesService.NewNoteCreated -= UpdatesServiceOnNewNoteCreated;
            base.Deactivate();
        }

        public override void Destroy()
        {
            // Ends the confirmation child, which this view model created, before the base
            // teardown.
            ConfirmAppointmentViewModel.Destroy();
            base.Destroy();
        }

        public override async Task Load()
        {
            await base.Load();

            // This guard returns before AppointmentLoaded, so offline or signed-out loads raise no
            // event.
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            // Clearing first leaves only this fetch's errors for the listeners of
            // AppointmentLoaded to find.
            ValidationContainer.Clear();

            var appointment = await _appointmentService.GetAppointment(AppointmentId);
            // A null result keeps the previous values on screen; the event below still fires.
            if (appointment != null)
            {
                Fill(appointment);
            }

            AppointmentLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Asks first only when the interpreter is marked unavailable at the appointment's time.
        /// </summary>
        public async Task AcceptByInterpreterWithConfirmationIfNeeded()
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            // The flag comes from the last Fill, so the choice follows the appointment as it was
            // last loaded.
            if (!_interpreterUnavailable)
            {
                await RunAction(nameof(AcceptByInterpreterWithConfirmationIfNeeded), _appointmentService.AcceptByInterpreter);
                return;
            }

            // The dialog runs the same RunAction call as the direct path, but only after the user
            // confirms.
            ShowConfirmationDialog(DialogIds.AcceptByInterpreterConfirmationDialogId, "Accept Appointment",
                "You are marked unavailable at this time. Would you like to accept the appointment anyway?", "Accept",
                async () => await RunAction(nameof(AcceptByInterpreterWithConfirmationIfNeeded), _appointmentService.AcceptByInterpreter));
        }

        public void DeclineByInterpreterWithConfirmation()
        {
            // Decline is the only action that passes declined as true, so its success raises
            // AppointmentDeclined instead of reloading.
            ShowConfirmationDialog(DialogIds.DeclineByInterpreterConfirmationDialogId, "Decline Appointment",
                "Are you sure you would like to decline this appointment?", "Decline",
                async () => await RunAction(nameof(DeclineByInterpreterWithConfirmation), _appointmentService.DeclineByInterpreter, true));
        }

        public void CancelParticipationWithConfirmation()
        {
            ShowConfirmationDialog(DialogIds.CancelParticipationWithConfirmationDialogId, "Cancel Participation",
                "Are you sure you would like to cancel your participation in this appointment?", "Cancel Participation",
                async () => await RunAction(nameof(CancelParticipationWithConfirmation), _appointmentService.CancelParticipation));
        }

        public void EndWithConfirmation()
        {
            ShowConfirmationDialog(DialogIds.EndAppointmentConfirmationDialogId, "End Appointment",
                "Are you sure you would like to end appointment?", "End",
                async () => await RunAction(nameof(EndWithConfirmation), _appointmentService.End));
        }

        private void ShowConfirmationDialog(string dialogId, string title, string message, string confirmLabel, Action confirmAction)
        {
            // Checked when the dialog opens; RunAction checks again when the user confirms, as the
            // state can change while the dialog is open.
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            ConfirmationDialogModel.Create(dialogId).Show(title, message, confirmAction, confirmLabel);
        }

        /// <summary>
        /// Sends the action; on success a decline closes the screen (AppointmentDeclined) and any
        /// other action reloads the appointment.
        /// </summary>
        private async Task RunAction(string name, Func<int, Task> action, bool declined = false)
        {
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            // The process name joins the class and the caller, e.g.
            // "AppointmentInfoViewModel.EndWithConfirmation".
            await StartUIBlockingProcessIfNeeded(nameof(AppointmentInfoViewModel) + "." + name, async () =>
            {
                // Clearing before the call makes IsEmpty below mean that this action itself
                // reported no error.
                ValidationContainer.Clear();

                await action(AppointmentId);

                if (ValidationContainer.IsEmpty)
                {
                    if (declined)
                    {
                        AppointmentDeclined?.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        // A reload brings the new state and the actions the server now allows;
                        // Load clears the container again.
                        await Load();
                    }
                }

                // Runs whether or not the action succeeded, and after any reload.
                ValidationHelper.CheckOrShowError();
            });
        }

        private void Fill(AppointmentInfoModel appointment)
        {
            AccountUniqueId = appointment.AccountUniqueIdString;
            AppointmentState = appointment.AppointmentState;
            AppointmentPhase = _appointmentService.GetAppointmentPhase(appointment);
            // A null flag counts as available; only an explicit true asks for confirmation on
            // accept.
            _interpreterUnavailable = appointment.AppointmentInterpreterUnavailable == true;

            // Must be set before the JoinVisible calls below, which read it to drop hidden parts.
            HiddenPrivacyProperties = appointment.HiddenPrivacyProperties ?? new List<AppointmentPrivacyPropertyEnum>();

            Company = appointment.Company;
            CompanyImageUrl = appointment.CompanyImageUrl;
            RequestorName = appointment.Requestor;
            RequestorCompanyName = appointment.RequestorCompanyName;
            RequestorImageUrl = appointment.RequestorImageUrl;
            DateAndDuration = new AppointmentDateAndDuration(appointment.StartTime, appointment.Duration, _dateTimeProvider, _cultureInfoProvider);

            // Type "Onsite" and subject "Follow-up visit" give "Onsite: Follow-up visit"; with
            // Subject hidden the result is just "Onsite", and it is null if both parts are empty
            // or hidden.
            Information = JoinVisible(": ",
                (GetCommunicationTypeName(appointment.CommunicationType), AppointmentPrivacyPropertyEnum.TranslationType),
                (appointment.Details?.Subject, AppointmentPrivacyPropertyEnum.Subject));
            ConsumerType = appointment.Consumer?.ConsumerType?.Name;
            // First and last names are joined by a space; a hidden or blank part is left out, so a
            // hidden first name leaves only the last name.
            ConsumerInformation = JoinVisible(" ",
                (appointment.Consumer?.FirstName, AppointmentPrivacyPropertyEnum.ConsumerFirstName),
                (appointment.Consumer?.LastName, AppointmentPrivacyPropertyEnum.ConsumerLastName));

            IsNoteActionAllowed = appointment.IsNoteActionAllowed;
            IsExpenseActionAllowed = appointment.IsExpenseActionAllowed;
            NewNotes = appointment.NewNotes;

            // A null action list gives no buttons, and entries whose Action is null are dropped
            // before mapping.
            Actions = (appointment.Actions ?? new List<AppointmentActionInfoModel>())
                .Where(x => x.Action.HasValue)
                .Select(x => CreateAction(x.Action.Value))
                .ToList();

            // The children load from the same model after the header fields are set.
            GeneralViewModel.Load(appointment);
            DetailsViewModel.Load(appointment);
            UploadsViewModel.Load(appointment);
            ConfirmAppointmentViewModel.Load(appointment);
        }

        /// <summary>
        /// Joins the non-empty values whose privacy property is not hidden; null when none is left.
        /// </summary>
        private string JoinVisible(string separator, params (string Value, AppointmentPrivacyPropertyEnum Property)[] parts)
        {
            // Parts keep their given order; whitespace-only values count as empty.
            var visible = parts
                .Where(x => !string.IsNullOrWhiteSpace(x.Value) && !HiddenPrivacyProperties.Contains(x.Property))
                .Select(x => x.Value)
                .ToList();

            return visible.Count == 0 ? null : string.Join(separator, visible);
        }

        /// <summary>
        /// The type's description, e.g. "Onsite"; null for an unknown id.
        /// </summary>
        private static string GetCommunicationTypeName(TranslationTypeEnum? communicationType)
        {
            // Enum.IsDefined rejects a value that has no named member, which a nullable enum can
            // still hold, so Description is called only on named members.
            return communicationType.HasValue && Enum.IsDefined(typeof(TranslationTypeEnum), communicationType.Value)
                ? communicationType.Value.Description()
                : null;
        }

        /// <summary>
        /// The button text and colour of a trigger the server offers.
        /// </summary>
        private static AppointmentActionModel CreateAction(AppointmentTriggerEnum trigger)
        {
            // The theme is read at each call, so the colours follow the theme that is current when
            // the appointment loads.
            var theme = ThemeHelper.Theme;
            switch (trigger)
            {
                case AppointmentTriggerEnum.InterpreterAgreed:
                    return new AppointmentActionModel("Accept", trigger, theme.Success);
                case AppointmentTriggerEnum.InterpreterDeclined:
                    return new AppointmentActionModel("Decline", trigger, theme.Danger);
                case AppointmentTriggerEnum.InterpreterCanceled:
                    return new AppointmentActionModel("Cancel Participation", trigger, theme.Danger);
                // Both cancel triggers share one label and colour; the trigger kept in the model
                // tells them apart.
                case AppointmentTriggerEnum.ScheduledInterpreterCanceled:
                case AppointmentTriggerEnum.Cancel:
                    return new AppointmentActionModel("Cancel", trigger, theme.Danger);
                case AppointmentTriggerEnum.Complete:
                    return new AppointmentActionModel("End", trigger, theme.Primary);
            }

            // Any other trigger gets a space before each capital that follows a lowercase letter,
            // e.g. ReadyToStart becomes "Ready To Start", and is drawn in the primary colour.
            return new AppointmentActionModel(Regex.Replace(trigger.ToString(), "(?<=[a-z])(?=[A-Z])", " "), trigger, theme.Primary);
        }

        private void UpdatesServiceOnNewNoteCreated(object sender, NoteModel e)
        {
            // Changes the bound counter on the main thread, as NewNotes raises a property change.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Notes for other appointments and null payloads are ignored; the local count
                // holds until the next Fill replaces it with the server's.
                if (e != null && e.AppointmentId == AppointmentId)
                {
                    NewNotes++;
                }
            });
        }
    }
}
