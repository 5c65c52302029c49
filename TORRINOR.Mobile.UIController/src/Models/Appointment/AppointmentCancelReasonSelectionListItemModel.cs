using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.UIController.Models.Common;

namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    /// <summary>
    /// Appointment cancel reasons selection list item model.
    /// </summary>
    public class AppointmentCancelReasonSelectionListItemModel : SelectionListItemModel
    {
        /// <summary>
        /// Appointment cancel reason.
        /// </summary>
        public AppointmentCancelReasonEnum AppointmentCancelReason { get; private set; }

        /// <summary>
        /// Value.
        /// </summary>
        public override string Value => AppointmentCancelReason.ToString();

        /// <summary>
        /// Text.
        /// </summary>
        public override string Text => AppointmentCancelReason.Description().ToTitleCase();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="appointmentCancelReason">Appointment cancel reason.</param>
        public AppointmentCancelReasonSelectionListItemModel(AppointmentCancelReasonEnum appointmentCancelReason)
        {
            // Value and Text are computed from this field on each read, so there is no stored text
            // to get out of step with it.
            AppointmentCancelReason = appointmentCancelReason;
        }
    }
}
