using Android.Runtime;
using TORRINOR.Mobile.UIController.Models.Expenses;
using Bundle = Android.OS.Bundle;

namespace TORRINOR.Mobile.Android.Helpers.BundleExtensions
{
    /// <summary>
    /// Android Bundle extensions for <see cref="AllExpensesViewModel"/> class.
    /// </summary>
    public static class AllExpensesViewModelBundleExtensions
    {
        /// <summary>
        /// Both flags are always written together by SaveState, but each is read back on its own.
        /// </summary>
        private const string WithExpensesKey = "WithExpensesKey";
        private const string WithoutExpensesKey = "WithoutExpensesKey";

        /// <summary>
        /// Save viewModel state to the bundle.
        /// </summary>
        /// <param name="viewModel">Source view model.</param>
        /// <param name="outState">Destination <see cref="Bundle"/> instance for saving the view model state.</param>
        [Preserve]
        public static void SaveState(this AllExpensesViewModel viewModel,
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

            // The two filters are independent booleans, so both may be true or both false.
            outState.PutBoolean(WithExpensesKey, viewModel.WithExpenses);
            outState.PutBoolean(WithoutExpensesKey, viewModel.WithoutExpenses);
        }

        /// <summary>
        /// Load saved state from the bundle.
        /// </summary>
        /// <param name="viewModel">Target view model.</param>
        /// <param name="savedInstanceState"><see cref="Bundle"/> instance with saved state.</param>
        [Preserve]
        public static void LoadState(this AllExpensesViewModel viewModel,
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

            if (savedInstanceState.ContainsKey(WithExpensesKey))
            {
                viewModel.WithExpenses = savedInstanceState.GetBoolean(WithExpensesKey);
            }

            // A missing key keeps the view model's current value rather than resetting it to
            // false.
            if (savedInstanceState.ContainsKey(WithoutExpensesKey))
            {
                viewModel.WithoutExpenses = savedInstanceState.GetBoolean(WithoutExpensesKey);
            }
        }
    }
}
