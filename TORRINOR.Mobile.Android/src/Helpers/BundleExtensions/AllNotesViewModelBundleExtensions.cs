using Android.Runtime;
using TORRINOR.Mobile.UIController.Models.Note;
using Bundle = Android.OS.Bundle;

namespace TORRINOR.Mobile.Android.Helpers.BundleExtensions
{
    /// <summary>
    /// Android Bundle extensions for <see cref="AllNotesViewModel"/> class.
    /// </summary>
    public static class AllNotesViewModelBundleExtensions
    {
        private const string SortedByTypeKey = "SortedByTypeKey";

        /// <summary>
        /// Save viewModel state to the bundle.
        /// </summary>
        /// <param name="viewModel">Source view model.</param>
        /// <param name="bundle">Destination <see cref="Bundle"/> instance for saving the view model state.</param>
        [Preserve]
        public static Bundle SaveState(this AllNotesViewModel viewModel,
                                       Bundle bundle = null)
        {
            // Returns null rather than an empty bundle, so callers must handle a null result.
            if (viewModel is null)
            {
                return null;
            }

            // Passing no bundle yields a new one holding only the sort key.
            bundle = bundle ?? new Bundle();

            // Stored as the enum's integer value, so renumbering SortedByTypeEnum changes what a
            // saved state restores to.
            bundle?.PutInt(SortedByTypeKey, (int)viewModel.SortedByType);

            return bundle;

        }
        /// <summary>
        /// Load saved state from the bundle.
        /// </summary>
        /// <param name="viewModel">Target view model.</param>
        /// <param name="bundle"><see cref="Bundle"/> instance with saved state.</param>
        [Preserve]
        public static void LoadState(this AllNotesViewModel viewModel,
                                     Bundle bundle)
        {
            if (viewModel is null || bundle is null)
            {
                return;
            }

            if (bundle.ContainsKey(SortedByTypeKey))
            {
                // No range check; an int with no matching enum member is assigned as is.
                viewModel.SortedByType =
                    (AllNotesViewModel.SortedByTypeEnum)bundle.GetInt(SortedByTypeKey);
            }
        }
    }
}
