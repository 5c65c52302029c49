using System.Linq;
using Android.Runtime;
using TORRINOR.Mobile.UIController.Models.ClientApp.CallSettings;
using Bundle = Android.OS.Bundle;

namespace TORRINOR.Mobile.Android.Helpers.BundleExtensions
{
    /// <summary>
    /// Android Bundle extensions for <see cref="TORRINOR.Mobile.UIController.Models.ClientApp.CallSettings.QuickDialModeViewModel"/> class.
    /// </summary>
    public static class QuickDialModeViewModelBundleExtensions
    {
        /// <summary>
        /// Stores the id of the selected membership, not a list position.
        /// </summary>
        private const string SelectedMembershipKey = "SelectedMembershipKey";

        /// <summary>
        /// Save viewModel state to the bundle.
        /// </summary>
        /// <param name="viewModel">Source view model.</param>
        /// <param name="outState">Destination <see cref="Bundle"/> instance for saving the view model state.</param>
        [Preserve]
        public static void SaveState(this QuickDialModeViewModel viewModel,
                                     Bundle outState)
        {
            if (viewModel is null)
            {
                return;
            }

            if (outState is null)
            {
                return;
            }

            // Nothing is written when no membership with quick dials is selected, so LoadState
            // then leaves the selection as it is.
            var selectedMembershipKeyValue =
                viewModel.SelectedMembershipsWithQuickDials()?.Id;

            if (selectedMembershipKeyValue != null)
            {
                outState.PutInt(SelectedMembershipKey, (int)selectedMembershipKeyValue);
            }
        }

        /// <summary>
        /// Load saved state from the bundle.
        /// </summary>
        /// <param name="viewModel">Target view model.</param>
        /// <param name="savedInstanceState"><see cref="Bundle"/> instance with saved state.</param>
        [Preserve]
        public static void LoadState(this QuickDialModeViewModel viewModel,
                                     Bundle savedInstanceState)
        {
            if (viewModel is null)
            {
                return;
            }

            if (savedInstanceState is null)
            {
                return;
            }

            if (savedInstanceState.ContainsKey(SelectedMembershipKey))
            {
                // GetInt without a fallback returns 0 if the stored value is not an int;
                // SelectCompanyAccount decides what an unknown id means.
                viewModel.SelectCompanyAccount(savedInstanceState.GetInt(SelectedMembershipKey));
            }
        }
    }
}
