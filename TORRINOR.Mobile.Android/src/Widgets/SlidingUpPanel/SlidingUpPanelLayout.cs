using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace TORRINOR.Mobile.Android.Widgets.SlidingUpPanel
{
    /// <summary>
    /// Layout whose second child is a panel that slides up over the first. It starts collapsed.
    /// </summary>
    public class SlidingUpPanelLayout : ViewGroup
    {
        public SlidingUpPanelLayout(Context context) : base(context) { }

        public SlidingUpPanelLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected SlidingUpPanelLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event SlidingUpPanelEventHandler PanelExpanded;
        public event SlidingUpPanelEventHandler PanelCollapsed;
        public event SlidingUpPanelSlideEventHandler PanelSlide;

        public SlideState SlideState { get; private set; } = SlideState.Collapsed;

        public bool IsExpanded => SlideState == SlideState.Expanded;

        /// <summary>
        /// Whether the user may drag the panel; ExpandPane and CollapsePane work either way.
        /// </summary>
        public bool SlidingEnabled { get; set; } = true;

        public void ExpandPane() => SlideTo(SlideState.Expanded, 1f, PanelExpanded);

        public void CollapsePane() => SlideTo(SlideState.Collapsed, 0f, PanelCollapsed);

        /// <summary>
        /// PanelSlide is raised before the new state is set, the settled event after it.
        /// </summary>
        private void SlideTo(SlideState state, float slideOffset, SlidingUpPanelEventHandler settled)
        {
            if (SlideState == state)
                return;

            var panel = ChildCount > 1 ? GetChildAt(1) : null;
            PanelSlide?.Invoke(this, new SlidingUpPanelSlideEventArgs { Panel = panel, SlideOffset = slideOffset });
            SlideState = state;
            settled?.Invoke(this, new SlidingUpPanelEventArgs { Panel = panel });
        }
    }
}
