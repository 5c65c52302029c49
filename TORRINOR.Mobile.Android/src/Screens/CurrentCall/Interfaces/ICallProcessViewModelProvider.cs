/*
 * Provides the call process view model, typed as the shared call process base class.
 */
using TORRINOR.Mobile.UIController.Models;

namespace TORRINOR.Mobile.Android.Screens.CurrentCall.Interfaces
{
    public interface ICallProcessViewModelProvider
    {
        CallProcessViewModelBase CallProcessViewModel();
    }
}
