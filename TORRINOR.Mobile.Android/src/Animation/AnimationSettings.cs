/*
 * Supplies animation settings whose duration is fixed at 300 and cannot change after construction.
 */
using TORRINOR.Mobile.Android.Animation.Interfaces;

namespace TORRINOR.Mobile.Android.Animation
{
    public class AnimationSettings:IAnimationSettings
    {
        private const long DefaultDuration = 300;

        public long Duration { get; } = DefaultDuration;
    }

}
