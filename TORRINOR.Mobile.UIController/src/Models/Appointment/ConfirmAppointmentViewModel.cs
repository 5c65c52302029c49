/*
 * Combines two child view models into a single confirmation screen model: one confirms an
 * appointment's times and one collects digital signatures. Load passes the same appointment to
 * both children. The title and the Should flags are read straight from the children's state, so
 * they only become meaningful after Load. Destroy tears down both children before the base class.
 */
namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    using TORRINOR.Mobile.Domain.Api.Models.Appointment;
    using TORRINOR.Mobile.Domain.Services.Interfaces;
    using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
    using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
    using TORRINOR.Mobile.UIController.Factories;
    using TORRINOR.Mobile.UIController.Models.Base;

    public class ConfirmAppointmentViewModel : NorlaroViewModelBase
    {
        public ConfirmTimeViewModel ConfirmTimeViewModel { get; }
        public DigitalSignaturesViewModel DigitalSignaturesViewModel { get; }

        public string Company { get; private set; }

        public string CompanyImageUrl { get; private set; }

        /// <summary>
        /// Picks the title from the two child flags: time only gives "Confirm", signatures only
        /// gives "Sign", both give "Confirm and Sign", and neither gives an empty string.
        /// </summary>
        public string ConfirmationTitleFormated
        {
            get
            {
                if (this.ShouldConfirmTime)
                {
                    if (this.ShouldSign)
                    {
                        return "Confirm and Sign";
                    }
                    else
                    {
                        return "Confirm";
                    }
                }
                else
                {
                    if (this.ShouldSign)
                    {
                        return "Sign";
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
        }

        public bool ShouldConfirmTime => this.ConfirmTimeViewModel.ShouldConfirmTime;

        public bool ShouldSign => this.DigitalSignaturesViewModel.ShouldSign;

        /// <summary>
        /// True when at least one of the two steps is pending, and false for an appointment that
        /// needs neither.
        /// </summary>
        public bool ShouldConfirm => this.ShouldConfirmTime || this.ShouldSign;

        public ConfirmAppointmentViewModel(
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IUserService userService,
            IProcessStorage processStorage,
            IUserServiceAuthController userServiceAuthController)
            : base(validationContainer, dialogs, userService, processStorage, userServiceAuthController)
        {
            // The children come from ModelFactory rather than from constructor parameters, and
            // they exist before any Load call reaches them.
            this.ConfirmTimeViewModel = ModelFactory.Create<ConfirmTimeViewModel>();
            this.DigitalSignaturesViewModel = ModelFactory.Create<DigitalSignaturesViewModel>();
        }

        public void Load(AppointmentInfoModel appointment)
        {
            this.Company = appointment.Company;
            this.CompanyImageUrl = appointment.CompanyImageUrl;

            this.ConfirmTimeViewModel.Load(appointment);
            this.DigitalSignaturesViewModel.Load(appointment);
        }

        public override void Destroy()
        {
            this.ConfirmTimeViewModel.Destroy();
            this.DigitalSignaturesViewModel.Destroy();

            base.Destroy();
        }
    }
}
