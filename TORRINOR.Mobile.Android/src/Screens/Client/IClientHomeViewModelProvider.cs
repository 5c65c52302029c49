/*
 * Hands out the client home view model to its caller.
 */
using TORRINOR.Mobile.UIController.Models.ClientApp;

namespace TORRINOR.Mobile.Android.Screens.Client
{
    public interface IClientHomeViewModelProvider
    {
        ClientHomeViewModel GetClientHomeViewModel();
    }
}
