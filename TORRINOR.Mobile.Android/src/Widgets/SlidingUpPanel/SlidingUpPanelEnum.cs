/*
 * Names the three states a sliding-up panel can be in. It also declares handler delegates for its
 * general and slide events.
 */
namespace TORRINOR.Mobile.Android.Widgets.SlidingUpPanel
{
    public enum SlideState
    {
        Expanded,
        Collapsed,
        Anchored
    }

    public delegate void SlidingUpPanelEventHandler(object sender, SlidingUpPanelEventArgs args);

    public delegate void SlidingUpPanelSlideEventHandler(object sender, SlidingUpPanelSlideEventArgs args);
}
