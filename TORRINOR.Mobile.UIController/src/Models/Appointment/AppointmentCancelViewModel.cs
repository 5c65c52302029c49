using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Domain.Services.Enums;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Infrastructure.Common.Validation;
using TORRINOR.Mobile.Infrastructure.Common.Other;

namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    /// <summary>
    /// Appointment cancel view model.
    /// </summary>
    public class AppointmentCancelViewModel : CallStateViewModelBase
    {
        /// <summary>
        /// Appointment service.
        /// </summary>
        private readonly IAppointmentService _appointmentService; 

        /// <summary>
        /// Reason item model.
        /// </summary>
        private AppointmentCancelReasonSelectionListItemModel _reasonItemModel;

        /// <summary>
        /// Other reason.
        /// </summary>
        private string _otherReason;

        /// <summary>
        /// Appointment id.
        /// </summary>
        public int AppointmentId { get; set; }

        /// <summary>
        /// Appointment phase.
        /// </summary>
        public AppointmentPhaseEnum AppointmentPhase { get; set; }

        /// <summary>
        /// Reason.
        /// </summary>
        [Required(ErrorMessage = "Reason is required.")]
        public AppointmentCancelReasonSelectionListItemModel ReasonItemModel
        {
            get
            {
                return _reasonItemModel;
            }
            set
            {
                if (_reasonItemModel != value)
                {
                    _reasonItemModel = value;
                    OnPropertyChanged(nameof(ReasonItemModel));
                }
            }
        }

        /// <summary>
        /// Cancel reasons.
        /// </summary>
        public IList<AppointmentCancelReasonSelectionListItemModel> Reasons { get; private set; }

        /// <summary>
        /// Other reason.
        /// </summary>
        public string OtherReason
        {
            get
            {
                return _otherReason;
            }
            set
            {
                if (_otherReason != value)
                {
                    _otherReason = value;
                    OnPropertyChanged(nameof(OtherReason));
                }
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="callFlowService">Call flow service.</param>
        /// <param name="validationContainer">Validation container.</param>
        /// <param name="dialogs">Dialog collection.</param>
        /// <param name="userService">User service.</param>
        /// <param name="appointmentService">Appointment service.</param>
        /// <param name="updateService">Update service.</param>
        /// <param name="processStorage">Process storage.</param>
        /// <param name="appCallStateManager">App call state controller.</param>
        /// <param name="connectionController">Connection controller.</param>
        /// <param name="userServiceAuthController">User service auth controller.</param>
        public AppointmentCancelViewModel(
            ICallFlowService callFlowService,
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IAppointmentService appointmentService,
            IUpdatesService updateService,
            IProcessStorage processStorage,
            IAppCallStateManager appCallStateManager,
            IConnectionController connectionController,
            IUserServiceAuthController userServiceAuthController) : base(callFlowService, validationContainer, dialogs, userService, updateService, processStorage, appCallStateManager, connectionController, userServiceAuthController)
        {
            _appointmentService = appointmentService;

            // Only MadeInError and Other are offered, in this order; other members of the enum never show
            // up in the picker.
            Reasons = new[] { AppointmentCancelReasonEnum.MadeInError, AppointmentCancelReasonEnum.Other }.Select(x => new AppointmentCancelReasonSelectionListItemModel(x)).ToList();
        }

        /// <summary>
        /// Method to cancel appointment.
        /// </summary>
        /// <returns>Cancel appointment.</returns>
        public async Task Cancel()
        {
            // Without a session or network the method returns before validation, so no field
            // errors are shown in that case.
            if (!UserService.IsAuthenticated || !IsNetworkConnected)
            {
                return;
            }

            // Validate covers the Required reason and the OtherReason method below; on failure
            // nothing is sent.
            if (!Validate())
            {
                return;
            }

            await StartUIBlockingProcessIfNeeded(RuntimeInfoHelper.CallerMethodFullName(this), async () =>
            {
                ValidationContainer.Clear();

                // Only Confirmed and InProgress phases call the service; any other phase finishes the
                // process without a request and without an error.
                switch (AppointmentPhase)
                {
                    case AppointmentPhaseEnum.Confirmed:
                        // ReasonItemModel is non-null here because the Required check passed in
                        // Validate.
                        await _appointmentService.CancelScheduledParticipation(AppointmentId, ReasonItemModel.AppointmentCancelReason, OtherReason);
                        break;
                    case AppointmentPhaseEnum.InProgress:
                        await _appointmentService.Cancel(AppointmentId, ReasonItemModel.AppointmentCancelReason, OtherReason);
                        break;
                }
            });
        }

        /// <summary>
        /// The name does not match its check: it requires OtherReason text only when the selected
        /// reason is Other.
        /// </summary>
        [ValidationMethod(nameof(OtherReason), "Other Reason is required.")]
        private bool ValidateLanguagesAreNotTheSame()
        {
            // With no reason selected this passes, leaving the Required check on ReasonItemModel
            // to report the error; whitespace-only text counts as empty.
            return ReasonItemModel == null || ReasonItemModel.AppointmentCancelReason != AppointmentCancelReasonEnum.Other || !string.IsNullOrWhiteSpace(OtherReason);
        }
    }
}
