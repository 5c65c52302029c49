/*
 * Exposes menu data as a Menu value for whoever asks.
 */
namespace TORRINOR.Mobile.Android.Screens
{
    public interface IMenuDataProvider
    {
        Menu MenuData { get; }
    }
}
