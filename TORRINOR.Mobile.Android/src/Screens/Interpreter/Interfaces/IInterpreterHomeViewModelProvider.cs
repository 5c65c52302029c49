/*
 * Supplies the interpreter home view model from the translator app models.
 */
using TORRINOR.Mobile.UIController.Models.TranslatorApp;

namespace TORRINOR.Mobile.Android.Screens.Interpreter.Interfaces
{
    public interface IInterpreterHomeViewModelProvider
    {
        InterpreterHomeViewModel GetInterpreterHomeViewModel();
    }
}
