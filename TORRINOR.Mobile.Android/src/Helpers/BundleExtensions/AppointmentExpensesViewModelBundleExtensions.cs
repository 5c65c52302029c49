using Android.Runtime;
using TORRINOR.Mobile.UIController.Models.Expenses;
using Bundle = Android.OS.Bundle;

namespace TORRINOR.Mobile.Android.Helpers.BundleExtensions
{
    /// <summary>
    /// Android Bundle extensions for <see cref="AppointmentExpensesViewModel"/> class.
    /// </summary>
    public static class AppointmentExpensesViewModelBundleExtensions
    {
        /// <summary>
        /// Same key string as in ExpenseViewModelBundleExtensions, so a shared bundle holds one
        /// appointment id for both.
        /// </summary>
        private const string AppointmentIdKey = "AppointmentIdKey";

        /// <summary>
        /// Save viewModel state to the bundle.
        /// </summary>
        /// <param name="viewModel">Source view model.</param>
        /// <param name="outState">Destination <see cref="Bundle"/> instance for saving the view model state.</param>
        [Preserve]
        public static void SaveState(this AppointmentExpensesViewModel viewModel,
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

            // Always written, so after a save LoadState always finds the key.
            outState.PutInt(AppointmentIdKey, viewModel.AppointmentId);
        }

        /// <summary>
        /// Load saved state from the bundle.
        /// </summary>
        /// <param name="viewModel">Target view model.</param>
        /// <param name="savedInstanceState"><see cref="Bundle"/> instance with saved state.</param>
        [Preserve]
        public static void LoadState(this AppointmentExpensesViewModel viewModel,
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

            if (savedInstanceState.ContainsKey(AppointmentIdKey))
            {
                // -1 only applies if the stored value is not an int, since the key was checked
                // above.
                viewModel.AppointmentId = savedInstanceState.GetInt(AppointmentIdKey, -1);
            }
        }
    }
}
