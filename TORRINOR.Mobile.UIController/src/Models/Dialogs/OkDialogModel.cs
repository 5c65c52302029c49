/*
 * A single-button information dialog: Show sets the title, the message and an optional callback,
 * and pressing OK runs that callback if one is present. Each GetOrCreate call builds a new builder
 * for the caller's id and passes it to DialogModelFactory.GetOrCreate.
 */
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class OkDialogModel : DialogModel
    {
        public const string OkButtonId = "ok";

        private System.Action _okAction;

        public override string Tag => nameof(OkDialogModel);


        public static OkDialogModel GetOrCreate(string id)
        {
            var builder = DialogModelBuilder.Create(id: id)
                .SetPriority(2)
                .SetCancelable()
                .AddButton(new ButtonData { Id = OkButtonId, Label = "OK", Positivity = 0 });

            return DialogModelFactory.GetOrCreate<OkDialogModel>(builder);
        }

        public void Show(string title, string message, System.Action okAction = null)
        {
            _okAction = okAction;

            Title = title;
            Message = message;

            Schedule();
        }

        protected override bool OnButtonClick(IDialogButtonModel button)
        {
            if (button.Id == OkButtonId)
            {
                // With no callback given, OK only returns true.
                _okAction?.Invoke();
            }

            return true;
        }
    }
}
