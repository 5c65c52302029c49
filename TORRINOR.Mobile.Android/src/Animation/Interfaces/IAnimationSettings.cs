/*
 * Exposes a single animation duration value for animation code.
 */
namespace TORRINOR.Mobile.Android.Animation.Interfaces
{
    public interface IAnimationSettings
    {
        long Duration { get; }
    }
}
