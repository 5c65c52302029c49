using TORRINOR.Mobile.Domain.Models.Appointment;
using TORRINOR.Mobile.UIController.Theming;

namespace TORRINOR.Mobile.UIController.Models.Appointment
{
    /// <summary>
    /// Model with the appointment action details.
    /// </summary>
    public class AppointmentActionModel
    {
        /// <summary>
        /// Action name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Appointment trigger.
        /// </summary>
        public AppointmentTriggerEnum ActionTrigger { get; }

        /// <summary>
        /// Action color.
        /// </summary>
        public BLColor Color { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Action name.</param>
        /// <param name="actionTrigger">Appointment trigger.</param>
        /// <param name="color">Action color.</param>
        public AppointmentActionModel(string name, AppointmentTriggerEnum actionTrigger, BLColor color)
        {
            // All three values are set once here and have no setters, so an action model cannot
            // change after it is built.
            Name = name;

            ActionTrigger = actionTrigger;

            Color = color;
        }
    }
}
