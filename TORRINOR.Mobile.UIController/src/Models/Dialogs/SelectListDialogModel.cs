/*
 * Dialog showing a list of selection items with OK and Cancel buttons. GetOrCreate builds a new
 * builder for the given id on every call and gets the instance from DialogModelFactory. Show
 * stores the items and the OK callback, sets the title and message, and schedules the dialog. OK
 * passes the very list instance Show received to the callback, and Cancel invokes nothing.
 */
using System;
using System.Collections.Generic;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using TORRINOR.Mobile.UIController.Models.Common;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class SelectListDialogModel : DialogModel
    {
        public const string OKButtonId = "ok";
        public const string CancerlButtonId = "cancel";

        Action<IList<SelectionListItemModel>> _okAction;

        public override string Tag => "SelectListDialogModel";
        public IList<SelectionListItemModel> Items { get; private set; }

        public static SelectListDialogModel GetOrCreate(string id)
        {
            // The builder sets no title or message because Show supplies both each time.
            var builder = DialogModelBuilder.Create(id)
                .SetPriority(2)
                .SetCancelable(true)
                .AddButton(new ButtonData() { Id = OKButtonId, Label = "OK", Positivity = 1 })
                .AddButton(new ButtonData() { Id = CancerlButtonId, Label = "Cancel", Positivity = 0 })
                ;

            return DialogModelFactory.GetOrCreate<SelectListDialogModel>(builder);
        }

        public void Show(string title, string message, IList<SelectionListItemModel> items, Action<IList<SelectionListItemModel>> okAction)
        {
            _okAction = okAction;
            Items = items;
            Title = title;
            Message = message;
            Schedule();
        }

        protected override bool OnButtonClick(IDialogButtonModel button)
        {
            // Only OK runs the callback, and it runs only when one was given to Show.
            if (button.Id == OKButtonId)
                _okAction?.Invoke(Items);
            return true;
        }
    }
}
