using System;
using Android.Views;

namespace TORRINOR.Mobile.Android.Widgets.SlidingUpPanel
{
    /// <summary>
    /// Stores dragging events for a <see cref="SlidingUpPanelLayout"/> widget.
    /// </summary>
    public class SlidingUpPanelEventArgs : EventArgs
    {
        /// <summary>
        /// The <see cref="SlidingUpPanelLayout"/>s sliding panel <see cref="View"/>.
        /// </summary>
        public View Panel { get; set; }
    }

    /// <summary>
    /// Stores sliding events for a <see cref="SlidingUpPanelLayout"/> widget.
    /// </summary>
    public class SlidingUpPanelSlideEventArgs : SlidingUpPanelEventArgs
    {
        /// <summary>
        /// The current offset of the <see cref="SlidingUpPanelLayout"/>s sliding panel.
        /// </summary>
        public float SlideOffset { get; set; }
    }
}
