/*
 * Dialog presenting selection items with OK and Cancel buttons; its structure matches the
 * single-select list dialog. GetOrCreate builds a fresh builder for the given id and gets the
 * instance from DialogModelFactory. Show must follow to store the items, the OK callback, the
 * title and the message before scheduling. On OK the callback gets back the same list instance
 * that Show stored.
 */
using System;
using System.Collections.Generic;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using TORRINOR.Mobile.UIController.Models.Common;

namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public class SelectListMultipleDialogModel :DialogModel
    {
        public const string OKButtonId = "ok";
        public const string CancerlButtonId = "cancel";

        Action<IList<SelectionListItemModel>> _okAction;

        public override string Tag => "SelectListMultipleDialogModel";
        public IList<SelectionListItemModel> Items { get; private set; }

        public static SelectListMultipleDialogModel GetOrCreate(string id)
        {
            // The builder has no title or message; Show sets both on every display.
            var builder = DialogModelBuilder.Create(id)
                .SetPriority(2)
                .SetCancelable(true)
                .AddButton(new ButtonData() { Id = OKButtonId, Label = "OK", Positivity = 1 })
                .AddButton(new ButtonData() { Id = CancerlButtonId, Label = "Cancel", Positivity = 0 })
                ;

            return DialogModelFactory.GetOrCreate<SelectListMultipleDialogModel>(builder);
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
            // Cancel and other buttons skip the callback, and a null callback is skipped too.
            if (button.Id == OKButtonId)
                _okAction?.Invoke(Items);
            return true;
        }
    }
}
