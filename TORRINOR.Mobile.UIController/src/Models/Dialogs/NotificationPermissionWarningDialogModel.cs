/*
 * Warns that push notifications are off and offers Cancel or "Don't Show Again". The builder has
 * priority 1, is cancelable, and is created once and reused. Show sets the fixed title and
 * message, stores the callback and schedules the dialog. Only an enabled "Don't Show Again" click
 * runs the callback, and every click returns true.
 */
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class NotificationPermissionWarningDialogModel : DialogModel
    {
        public const string ID = "NotificationPermissionWarningDialogID";
        public const string CancelButtonId = "cancel";
        public const string DontShowAgainButtonId = "dontshowagain";

        private static DialogModelBuilder _builder;

        /// <summary>
        /// Runs when "Don't Show Again" is clicked; Dispose clears it.
        /// </summary>
        private System.Action _dontShowAgainAction;

        public override string Tag => nameof(NotificationPermissionWarningDialogModel);

        public static NotificationPermissionWarningDialogModel GetOrCreate()
        {
            if (_builder == null)
            {
                _builder = DialogModelBuilder.Create(id: ID)
                    .SetPriority(1)
                    .SetCancelable()
                    .AddButton(new ButtonData { Id = CancelButtonId, Label = "Cancel", Positivity = -1 })
                    .AddButton(new ButtonData { Id = DontShowAgainButtonId, Label = "Don't Show Again", Positivity = 1 });
            }

            return DialogModelFactory.GetOrCreate<NotificationPermissionWarningDialogModel>(_builder);
        }

        /// <summary>
        /// The title and message are set here rather than in the builder, so every Show writes them
        /// again.
        /// </summary>
        public void Show(System.Action dontShowAgainAction)
        {
            Title = "Warning";
            Message = "Push notifications are turned off. These can be configured in Settings.";
            _dontShowAgainAction = dontShowAgainAction;

            this.Schedule();
        }

        public override void Dispose()
        {
            base.Dispose();
            _dontShowAgainAction = null;
        }

        protected override bool OnButtonClick(IDialogButtonModel button)
        {
            // Disabled buttons run nothing, and Cancel has no action of its own.
            if (button.Enabled)
            {
                if (button.Id == DontShowAgainButtonId)
                {
                    _dontShowAgainAction();
                }
            }

            return true;
        }
    }
}
