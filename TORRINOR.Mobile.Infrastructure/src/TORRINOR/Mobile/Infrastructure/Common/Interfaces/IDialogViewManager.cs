/*
 * Shows and hides dialog models on screen, and exposes an IsActive flag plus an Activated event
 * that carries a bool.
 */
using System;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.Infrastructure.Common.Interfaces
{
    public interface IDialogViewManager
    {
        event Action<bool> Activated;

        bool IsActive { get; }

        void Show(IDialogModel dialog);

        void Hide(IDialogModel dialog);
    }
}
