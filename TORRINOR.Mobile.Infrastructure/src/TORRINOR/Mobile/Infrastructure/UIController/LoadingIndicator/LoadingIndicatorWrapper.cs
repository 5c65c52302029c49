/*
 * Adapts a pair of show and hide delegates to ILoadingIndicator and records which of the two was
 * requested last.
 */
using System;

namespace TORRINOR.Mobile.Infrastructure.UIController.LoadingIndicator
{
    public class LoadingIndicatorWrapper : ILoadingIndicator
    {
        private readonly Action _show;
        private readonly Action _hide;

        public bool ShouldBeHidded { get; private set; }

        public LoadingIndicatorWrapper(Action show, Action hide)
        {
            _show = show ?? throw new ArgumentNullException(nameof(show));
            _hide = hide ?? throw new ArgumentNullException(nameof(hide));
        }

        public void Hide()
        {
            // The flag is set before the delegate runs, so it holds the requested state even if
            // the delegate throws.
            ShouldBeHidded = true;
            _hide();
        }

        public void Show()
        {
            ShouldBeHidded = false;
            _show();
        }
    }
}
