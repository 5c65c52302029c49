/*
 * Declares a store of dialog models that tracks a current dialog and finds dialogs by id. Dialogs
 * are added either as a ready model or from DialogData, and removed by id, by type or by
 * predicate. Events report additions, removals and changes of the current dialog.
 */
using System;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    public interface IDialogStorage
    {
        IDialogModel Current { get; }

        event Action<IDialogModel, IDialogModel> CurrentDialogChanged;

        event Action<IDialogModel> DialogAdded;

        event Action<IDialogModel> DialogRemoved;

        IDialogModel Find(string id);

        bool Put(IDialogModel dialog);

        bool Put(DialogData source);

        void Drop(string dialogId);

        void DropAll<T>();

        void DropAll(Func<IDialogModel, bool> predicate);
    }
}
