/*
 * Dialog whose buttons are supplied by the caller, each bound to its own action. GetOrCreate
 * builds buttons from (id, label) pairs and gets the instance from DialogModelFactory. Show binds
 * button ids to actions in a dictionary and schedules the dialog, so it must follow GetOrCreate. A
 * click runs the action registered under the button's id, if there is one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class SelectionDialogModel : DialogModel
    {
        const string ID = "SelectionDialogId";

        static DialogModelBuilder _builder;

        #region DialogModel methods' implementations

        public override string Tag => "SelectionDialogModel";
        #endregion

        IDictionary<string, Action> _actions;

        public static SelectionDialogModel GetOrCreate(string title, string message,
            IEnumerable<(string id, string label)> options)
        {
            // A new builder on every call, so each caller's title, message and options are shown.
            _builder = DialogModelBuilder.Create(ID)
                .SetPriority(2)
                .SetCancelable(true)
                .SetTitle(title)
                .SetMessage(message);

            // Positivity counts up in option order, so the first button gets 0, the second 1 and
            // the third 2.
            int index = 0;
            foreach (var option in options)
            {
                _builder.AddButton(new ButtonData() { Id = option.id, Label = option.label, Positivity = index++ });
            }

            return DialogModelFactory.GetOrCreate<SelectionDialogModel>(_builder);
        }

        public void Show(IEnumerable<(string buttonId, Action action)> actions)
        {
            // ToDictionary throws on a duplicate button id. A button whose id is missing here does
            // nothing when clicked.
            _actions = actions.ToDictionary(x => x.buttonId, x => x.action);
            Schedule();
        }

        public override void Dispose()
        {
            base.Dispose();

            _actions?.Clear();
            _actions = null;
        }

        protected override bool OnButtonClick(IDialogButtonModel button)
        {
            // _actions is set only by Show and cleared by Dispose, so a click is expected only
            // between those two calls.
            if (_actions.TryGetValue(button.Id, out var action))
                action?.Invoke();

            return true;
        }
    }
}
