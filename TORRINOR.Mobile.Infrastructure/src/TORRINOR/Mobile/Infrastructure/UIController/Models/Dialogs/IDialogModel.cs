/*
 * Describes a dialog by id, priority, title, message, buttons and a cancelable flag. It can be
 * updated from DialogData or closed, and it raises ButtonClick and Dismissed events.
 */
using System;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data;

namespace TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs
{
    public interface IDialogModel
    {
        bool IsOpened { get; }

        string Id { get; }

        int Priority { get; }

        string Title { get; }

        string Message { get; }

        bool Cancelable { get; }

        IDialogButtonModel[] Buttons { get; }

        event Action<IDialogModel, IDialogButtonModel> ButtonClick;

        event Action<IDialogModel> Dismissed;

        void Update(DialogData data);

        void Close();
    }
}
