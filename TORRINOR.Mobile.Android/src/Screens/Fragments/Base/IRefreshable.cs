/*
 * Marks a screen part that can be told to refresh itself.
 */
namespace TORRINOR.Mobile.Android.Screens.Fragments.Base
{
    public interface IRefreshable
    {
        void Refresh();
    }
}
