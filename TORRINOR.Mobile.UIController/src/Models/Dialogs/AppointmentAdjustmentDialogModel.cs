/*
 * Asks the user to confirm adjusting an appointment, with Adjust and Cancel buttons under the
 * title "Appointment". Create builds a new builder without an explicit id on each call and passes
 * it to DialogModelFactory.GetOrCreate. Show stores the adjust callback and the message, then
 * schedules the dialog.
 */
using System;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class AppointmentAdjustmentDialogModel : DialogModel
    {
        public const string CancelButtonId = "cancel";
        public const string AdjustButtonId = "adjust";

        /// <summary>
        /// Callback for the Adjust button; Dispose clears it.
        /// </summary>
        private Action _adjustAction;

        public override string Tag => nameof(AppointmentAdjustmentDialogModel);

        public static AppointmentAdjustmentDialogModel Create()
        {
            var builder = DialogModelBuilder.Create()
                .SetPriority(2)
                .SetCancelable()
                .SetTitle("Appointment")
                .AddButton(new ButtonData { Id = AdjustButtonId, Label = "Adjust", Positivity = 0 })
                .AddButton(new ButtonData { Id = CancelButtonId, Label = "Cancel", Positivity = 1 });

            return DialogModelFactory.GetOrCreate<AppointmentAdjustmentDialogModel>(builder);
        }

        public void Show(string message, Action adjustAction)
        {
            _adjustAction = adjustAction;

            Message = message;

            Schedule();
        }

        public override void Dispose()
        {
            base.Dispose();

            _adjustAction = null;
        }

        /// <summary>
        /// Only Adjust runs a callback, and only if one was given; every click returns true.
        /// </summary>
        protected override bool OnButtonClick(IDialogButtonModel button)
        {
            if (button.Id == AdjustButtonId)
            {
                _adjustAction?.Invoke();
            }

            return true;
        }
    }
}
