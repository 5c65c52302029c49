/*
 * Tells the user the connection is failing and offers OK and Reconnect. The builder has a fixed
 * title and message, is not cancelable, and is created once and reused. Show stores the reconnect
 * callback and enables Reconnect only when a callback was given, so passing null leaves OK as the
 * only working choice.
 */
using System;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.Common.Other;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class ConnectionProblemDialogModel : DialogModel
    {
        public const string ID = "ConnectionProblemDialogId";
        public const string ReconnectButtonId = "reconnect";
        public const string OkButtonId = "ok";

        private static DialogModelBuilder _builder;
        private Action _reconnect;

        public override string Tag => nameof(ConnectionProblemDialogModel);

        public static ConnectionProblemDialogModel GetOrCreate()
        {
            if (_builder == null)
            {
                _builder = DialogModelBuilder.Create(id: ID)
                    .SetPriority(1)
                    .SetCancelable(false)
                    .SetTitle("Warning")
                    .SetMessage("You're having connections problems.\nTrying to reconnect...")
                    .AddButton(new ButtonData { Id = OkButtonId, Label = "OK", Positivity = 0 })
                    .AddButton(new ButtonData { Id = ReconnectButtonId, Label = "Reconnect", Positivity = 1 });
            }

            return DialogModelFactory.GetOrCreate<ConnectionProblemDialogModel>(_builder);
        }

        public void Show(Action reconnect)
        {
            _reconnect = reconnect;

            // This is set again on every Show, so a later call that passes a callback enables the
            // button again.
            GetButton(ReconnectButtonId).Enabled = (_reconnect != null);

            Schedule();
        }

        public override void Dispose()
        {
            base.Dispose();
            _reconnect = null;
        }

        protected override bool OnButtonClick(IDialogButtonModel button)
        {
            if (button.Id == ReconnectButtonId)
            {
                // The null check also covers a click that arrives after Dispose has cleared the
                // callback.
                _reconnect?.Invoke();
            }

            return true;
        }
    }
}
