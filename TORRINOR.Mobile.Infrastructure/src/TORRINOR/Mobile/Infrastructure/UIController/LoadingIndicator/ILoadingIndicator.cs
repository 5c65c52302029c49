/*
 * Shows and hides a loading indicator.
 */
namespace TORRINOR.Mobile.Infrastructure.UIController.LoadingIndicator
{
    public interface ILoadingIndicator
    {
        void Hide();

        void Show();
    }
}
