/*
 * A general confirm-or-cancel dialog whose title, message, button labels and callbacks are
 * supplied on each call to Show. Create takes the dialog id from the caller and passes that
 * actionId to DialogModelFactory.GetOrCreate with a new builder. Show stores the callbacks and
 * replaces the default "Confirm" and "Cancel" labels only when a label is given, then schedules
 * the dialog.
 */
using System;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class ConfirmationDialogModel : DialogModel
    {
        public const string ConfirmButtonId = "confirm";
        public const string CancelButtonId = "cancel";

        /// <summary>
        /// Runs when Confirm is clicked; Show sets it on each call and Dispose clears it.
        /// </summary>
        private Action _confirmAction;
        private Action _cancelAction;

        public override string Tag => nameof(ConfirmationDialogModel);

        public static ConfirmationDialogModel Create(string actionId)
        {
            var builder = DialogModelBuilder.Create(id: actionId)
                .SetPriority(1)
                .SetCancelable()
                .SetTitle("Confirmation")
                .AddButton(new ButtonData { Id = ConfirmButtonId, Label = "Confirm", Positivity = 1 })
                .AddButton(new ButtonData { Id = CancelButtonId, Label = "Cancel", Positivity = 0 });

            return DialogModelFactory.GetOrCreate<ConfirmationDialogModel>(builder);
        }

        public void Show(
            string title,
            string message,
            Action confirmAction,
            string confirmLabel = null,
            Action cancelAction = null,
            string cancelLabel = null
            )
        {
            this._confirmAction = confirmAction;
            this._cancelAction = cancelAction;

            Title = title;
            Message = message;

            // A null label leaves the button with its current label, so on the same instance a
            // label set by an earlier Show stays in place.
            if (confirmLabel != null)
            {
                this.GetButton(ConfirmButtonId).Label = confirmLabel;
            }

            if (cancelLabel != null)
            {
                this.GetButton(CancelButtonId).Label = cancelLabel;
            }

            this.Schedule();
        }

        public override void Dispose()
        {
            base.Dispose();
            _confirmAction = null;
            _cancelAction = null;
        }

        protected override bool OnButtonClick(IDialogButtonModel button)
        {
            if (button.Id == ConfirmButtonId)
            {
                this._confirmAction.Invoke();
            }
            else if (button.Id == CancelButtonId)
            {
                // The cancel callback is optional; Cancel with none given only returns true.
                this._cancelAction?.Invoke();
            }

            return true;
        }
    }
}
