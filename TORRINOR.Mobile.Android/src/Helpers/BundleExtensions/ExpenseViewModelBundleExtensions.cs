using Android.Runtime;
using TORRINOR.Mobile.UIController.Models.Expenses;
using Bundle = Android.OS.Bundle;

namespace TORRINOR.Mobile.Android.Helpers.BundleExtensions
{
    /// <summary>
    /// Android Bundle extensions for <see cref="ExpenseViewModel"/> class.
    /// </summary>
    public static class ExpenseViewModelBundleExtensions
    {
        /// <summary>
        /// Appointment id bundle key.
        /// </summary>
        public const string AppointmentIdKey = "AppointmentIdKey";
        /// <summary>
        /// Expense id bundle key.
        /// </summary>
        public const string ExpenseIdKey = "ExpenseIdKey";
        /// <summary>
        /// Can edit expenses bundle key.
        /// </summary>
        public const string CanEditExpensesKey = "CanEditExpensesKey";
        /// <summary>
        /// Is distance rule configured bundle key.
        /// </summary>
        public const string DistanceRuleConfiguredKey = "DistanceRuleConfiguredKey";
        /// <summary>
        /// Interpreter distance bundle key.
        /// </summary>
        public const string InterpreterDistanceKey = "InterpreterDistanceKey";

        /// <summary>
        /// Save viewModel state to the bundle.
        /// </summary>
        /// <param name="viewModel">Source view model.</param>
        /// <param name="outState">Destination <see cref="Bundle"/> instance for saving the view model state.</param>
        [Preserve]
        public static void SaveState(this ExpenseViewModel viewModel,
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

            // The appointment id is always written; the nullable values below are written only
            // when set.
            outState.PutInt(AppointmentIdKey, viewModel.AppointmentId);

            // A null ExpenseId leaves the key out, so a restore keeps ExpenseId at whatever it
            // was.
            if (viewModel.ExpenseId != null)
            {
                outState.PutInt(ExpenseIdKey, (int)viewModel.ExpenseId);
            }

            outState.PutBoolean(CanEditExpensesKey, viewModel.CanEditExpenses);
            outState.PutBoolean(DistanceRuleConfiguredKey, viewModel.DistanceRuleConfigured);

            if (viewModel.InterpreterDistance != null)
            {
                // The bundle has no decimal type, so the distance goes through double and may lose
                // precision, e.g. 12.345678901234567890 comes back as about 12.3456789012346.
                outState.PutDouble(InterpreterDistanceKey,
                                   decimal.ToDouble((decimal)viewModel.InterpreterDistance));
            }
        }

        /// <summary>
        /// Load saved state from the bundle.
        /// </summary>
        /// <param name="viewModel">Target view model.</param>
        /// <param name="savedInstanceState"><see cref="Bundle"/> instance with saved state.</param>
        [Preserve]
        public static void LoadState(this ExpenseViewModel viewModel,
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
                viewModel.AppointmentId = savedInstanceState.GetInt(AppointmentIdKey, -1);
            }

            if (savedInstanceState.ContainsKey(ExpenseIdKey))
            {
                // -1 only applies if the stored value is not an int, since the key was checked
                // above.
                viewModel.ExpenseId = savedInstanceState.GetInt(ExpenseIdKey, -1);
            }

            if (savedInstanceState.ContainsKey(CanEditExpensesKey))
            {
                viewModel.CanEditExpenses = savedInstanceState.GetBoolean(CanEditExpensesKey);
            }

            if (savedInstanceState.ContainsKey(DistanceRuleConfiguredKey))
            {
                viewModel.DistanceRuleConfigured = savedInstanceState.GetBoolean(DistanceRuleConfiguredKey);
            }

            if (savedInstanceState.ContainsKey(InterpreterDistanceKey))
            {
                // The cast back to decimal throws OverflowException for NaN, infinity or values
                // beyond the decimal range.
                viewModel.InterpreterDistance =
                    (decimal)savedInstanceState.GetDouble(InterpreterDistanceKey, 0);
            }
        }
    }
}
