using Android.Runtime;
using TORRINOR.Mobile.UIController.Models.Calls;
using Bundle = Android.OS.Bundle;

namespace TORRINOR.Mobile.Android.Helpers.BundleExtensions
{
    /// <summary>
    /// Android Bundle extensions for <see cref="AllCallsViewModel"/> class.
    /// </summary>
    public static class AllCallsViewModelBundleExtensions
    {
        /// <summary>
        /// Save viewModel state to the bundle.
        /// </summary>
        /// <param name="viewModel">Source view model.</param>
        /// <param name="outState">Destination <see cref="Bundle"/> instance for saving the view model state.</param>
        [Preserve]
        public static void SaveState(this AllCallsViewModel viewModel,
                                     Bundle outState)
        {
            // Nothing is saved for this view model; only the null guard is kept.
            if (viewModel is null)
            {
                return;
            }
        }

        /// <summary>
        /// Load saved state from the bundle.
        /// </summary>
        /// <param name="viewModel">Target view model.</param>
        /// <param name="savedInstanceState"><see cref="Bundle"/> instance with saved state.</param>
        [Preserve]
        public static void LoadState(this AllCallsViewModel viewModel,
                                     Bundle savedInstanceState)
        {
            // Nothing is restored; outState and savedInstanceState are never read.
            if (viewModel is null)
            {
                return;
            }
        }
    }
}
