/*
 * Turns Android animator lifecycle callbacks into settable delegates, so a caller can handle one
 * event with a lambda instead of writing a subclass. Each override first runs the base adapter's
 * handler and then invokes the matching property if it is set. A property left null makes that
 * event a no-op.
 */
using System;

using Android.Animation;

namespace TORRINOR.Mobile.Android.Animation
{
    public class SimpleAnimatorListenerAdapter : AnimatorListenerAdapter
    {
        /// <summary>
        /// Each delegate receives the animator that raised the event. Properties may be replaced at
        /// any time, and the current value is read when the callback fires.
        /// </summary>
        public Action<Animator> AnimationStart { get; set; }
        public Action<Animator> AnimationResume { get; set; }
        public Action<Animator> AnimationPause { get; set; }
        public Action<Animator> AnimationEnd { get; set; }
        public Action<Animator> AnimationCancel { get; set; }
        public Action<Animator> AnimationRepeat { get; set; }


        public override void OnAnimationStart(Animator animation)
        {
            base.OnAnimationStart(animation);
            this.AnimationStart?.Invoke(animation);
        }
        public override void OnAnimationResume(Animator animation)
        {
            base.OnAnimationResume(animation);
            this.AnimationResume?.Invoke(animation);
        }
        public override void OnAnimationPause(Animator animation)
        {
            base.OnAnimationPause(animation);
            this.AnimationPause?.Invoke(animation);
        }
        public override void OnAnimationEnd(Animator animation)
        {
            base.OnAnimationEnd(animation);
            this.AnimationEnd?.Invoke(animation);
        }
        public override void OnAnimationCancel(Animator animation)
        {
            base.OnAnimationCancel(animation);
            this.AnimationCancel?.Invoke(animation);
        }
        public override void OnAnimationRepeat(Animator animation)
        {
            base.OnAnimationRepeat(animation);
            this.AnimationRepeat?.Invoke(animation);
        }
    }
}
