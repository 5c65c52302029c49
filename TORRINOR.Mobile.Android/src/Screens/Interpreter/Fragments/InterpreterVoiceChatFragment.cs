/*
 * Voice-call chat screen that only binds ChatFragment to InterpreterCallProcessViewModel.
 */
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.UIController.Models.TranslatorApp;

namespace TORRINOR.Mobile.Android.Screens.Interpreter.Fragments
{
    public class InterpreterVoiceChatFragment : ChatFragment<InterpreterCallProcessViewModel>
    {
    }
}
