/*
 * Keeps the signature rows of the loaded appointment in a NotifiableList, which Load refreshes on
 * every appointment load. It also builds the separate single-signature view model from plain
 * values. Each row is formatted with the date-time and culture providers given to the constructor.
 */
using System.Linq;
using TORRINOR.Mobile.Domain.Api.Models.Appointment;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Factories;

namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    /// <summary>
    /// Appointment info uploads tab: the signatures already uploaded for the appointment.
    /// </summary>
    public class AppointmentUploadsViewModel : ViewModelBase
    {
        private readonly IDateTimeProvider _dateTimeProvider;
        private readonly ICultureInfoProvider _cultureInfoProvider;

        /// <summary>
        /// AppointmentInfoViewModel.ShowUploads reads this list through its Count.
        /// </summary>
        public NotifiableList<AppointmentSignatureItemModel> Uploads { get; } = new NotifiableList<AppointmentSignatureItemModel>();

        public AppointmentUploadsViewModel(IValidationContainer validationContainer, IDateTimeProvider dateTimeProvider,
            ICultureInfoProvider cultureInfoProvider) : base(validationContainer)
        {
            _dateTimeProvider = dateTimeProvider;
            _cultureInfoProvider = cultureInfoProvider;
        }

        public void Load(AppointmentInfoModel appointment)
        {
            // A null list clears the rows, so the signatures of an earlier load do not stay on
            // screen.
            if (appointment.Signatures == null)
            {
                Uploads.Clear();
                return;
            }

            // Reset swaps all rows with one Reset notification; an empty list leaves the tab
            // empty.
            Uploads.Reset(appointment.Signatures.Select(x => new AppointmentSignatureItemModel(x, _dateTimeProvider, _cultureInfoProvider)));
        }

        /// <summary>
        /// Builds the view model of the screen that shows one signature; static, as that screen
        /// has only the values passed in its intent.
        /// </summary>
        public static AppointmentSignatureUploadViewModel GetAppointmentSignatureUploadViewModel(int appointmentSignatureId,
            string company, string companyImageUrl)
        {
            // Created through ModelFactory and then given the three values passed in.
            var viewModel = ModelFactory.Create<AppointmentSignatureUploadViewModel>();
            viewModel.AppointmentSignatureId = appointmentSignatureId;
            viewModel.Company = company;
            viewModel.CompanyImageUrl = companyImageUrl;
            return viewModel;
        }
    }
}
