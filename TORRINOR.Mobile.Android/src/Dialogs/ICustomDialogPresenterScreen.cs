/*
 * Lets a screen decide whether a given dialog model should be shown.
 */
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.Android.Dialogs
{
    public interface ICustomDialogPresenterScreen
    {
        bool ShouldShowDialog(IDialogModel dialogModel);
    }
}
