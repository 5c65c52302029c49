/*
 * Holds the signature id, company name and logo for a screen that shows one signature image, whose
 * address the REST service builds from the id.
 * AppointmentUploadsViewModel.GetAppointmentSignatureUploadViewModel sets these values right after
 * creation.
 */
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;

namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    /// <summary>
    /// One uploaded signature image, shown with the appointment's company.
    /// </summary>
    public class AppointmentSignatureUploadViewModel : CallStateViewModelBase
    {
        private readonly IRestService _restService;

        public int AppointmentSignatureId { get; set; }

        public string Company { get; set; }

        public string CompanyImageUrl { get; set; }

        /// <summary>
        /// The server address of the signature image.
        /// </summary>
        public string AppointmentSignatureUrl => _restService.AppointmentGetSignatureUrl(AppointmentSignatureId);

        public AppointmentSignatureUploadViewModel(
            ICallFlowService callFlowService,
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IUpdatesService updatesService,
            IProcessStorage processStorage,
            IAppCallStateManager appCallStateManager,
            IConnectionController connectionController,
            IUserServiceAuthController userServiceAuthController,
            IRestService restService)
            : base(callFlowService, validationContainer, dialogs, userService, updatesService, processStorage,
                appCallStateManager, connectionController, userServiceAuthController)
        {
            // The base constructor gets the shared services; this class adds only the REST service
            // for the URL.
            _restService = restService;
        }
    }
}
