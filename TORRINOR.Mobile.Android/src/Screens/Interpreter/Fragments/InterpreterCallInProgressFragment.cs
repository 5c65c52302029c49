/*
 * Interpreter variant of the call-in-progress fragment; it supplies InterpreterVoiceChatFragment
 * as the chat child.
 */
using Android.OS;
using Android.Support.V4.App;
using TORRINOR.Mobile.Android.Screens.Fragments.Base;
using TORRINOR.Mobile.UIController.Models.TranslatorApp;
using System.Linq;

namespace TORRINOR.Mobile.Android.Screens.Interpreter.Fragments
{
    public class InterpreterCallInProgressFragment : CallInProgressFragment<InterpreterCallProcessViewModel>
    {
        #region Public

        public bool OnBackPressed()
        {
            // The back press counts as handled only when an overlapping fragment was hidden.
            return HideOverlappedFragment();
        }

        protected override ChatFragment<InterpreterCallProcessViewModel> GetChildFragment(System.Func<ChatFragment<InterpreterCallProcessViewModel>, bool> predicate = null)
        {
            // Searches FragmentManager, not ChildFragmentManager, for an
            // InterpreterVoiceChatFragment; a null predicate accepts the first one. If none is
            // found, a new, not yet added instance is returned.
            var fragment = FragmentManager.Fragments?
                    .OfType<InterpreterVoiceChatFragment>()
                    ?.FirstOrDefault(f => predicate == null || predicate(f));
            return fragment ?? new InterpreterVoiceChatFragment();
        }
        #endregion
    }
}
