// Stand-in for Android.Support.Transitions: view changes happen at once, with no animation.
using Android.Views;

namespace Android.Support.Transitions
{
    public static class TransitionManager
    {
        public static void BeginDelayedTransition(ViewGroup sceneRoot) { }
    }
}
