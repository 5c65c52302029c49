/*
 * Declares a single parameterless Go action for anything that can be launched.
 */
namespace TORRINOR.Mobile.Android.Platform
{
    public interface ILauncher
    {
        void Go();
    }
}
