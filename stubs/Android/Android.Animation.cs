// Stand-in for Android.Animation: animators end at once (nothing is drawn); a repeating animator
// simply starts and keeps its settings.
using System;
using Android.Runtime;
using Android.Views;

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
        public interface IAnimatorListener : IJavaObject
        {
            void OnAnimationStart(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationCancel(Animator animation);
            void OnAnimationRepeat(Animator animation);
        }

        /// <summary>
        /// Does nothing here, so no listener is ever called, unlike Android, where Start runs the
        /// animation and notifies its listeners.
        /// </summary>
        public virtual void Start() { }
    }

    public abstract class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
    {
        public virtual void OnAnimationStart(Animator animation) { }
        public virtual void OnAnimationEnd(Animator animation) { }
        public virtual void OnAnimationCancel(Animator animation) { }
        public virtual void OnAnimationRepeat(Animator animation) { }
        public virtual void OnAnimationPause(Animator animation) { }
        public virtual void OnAnimationResume(Animator animation) { }
    }

    public enum ValueAnimatorRepeatMode
    {
        Reverse = 2,
    }

    public class ValueAnimator : Animator
    {
        public const int Infinite = -1;

        public int RepeatCount { get; set; }
        public ValueAnimatorRepeatMode RepeatMode { get; set; }

        public virtual ValueAnimator SetDuration(long duration) => this;
    }

    public sealed class ObjectAnimator : ValueAnimator
    {
        /// <summary>
        /// Ignores the target and values here, unlike Android, which animates those properties on
        /// the target.
        /// </summary>
        public static ObjectAnimator OfPropertyValuesHolder(Java.Lang.Object target, params PropertyValuesHolder[] values) => new ObjectAnimator();

        public override ValueAnimator SetDuration(long duration) => this;
    }

    public class PropertyValuesHolder : Java.Lang.Object
    {
        public static PropertyValuesHolder OfFloat(string propertyName, params float[] values) => new PropertyValuesHolder();
    }
}
