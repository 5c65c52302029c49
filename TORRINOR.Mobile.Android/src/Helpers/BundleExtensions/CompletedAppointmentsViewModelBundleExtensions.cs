/*
 * Saves and restores the filter selection of CompletedAppointmentsViewModel through an Android
 * Bundle, in the same way as the other appointment list. The enum goes in as an int under one key
 * and is read back only when that key exists.
 */
using Android.OS;
using TORRINOR.Mobile.UIController.Models.TranslatorApp.Appointment;

namespace TORRINOR.Mobile.Android.Helpers.BundleExtensions
{
    public static class CompletedAppointmentsViewModelBundleExtensions
    {
        private const string FilterTypeKey = nameof(FilterTypeKey);

        public static Bundle SaveState(this CompletedAppointmentsViewModel viewModel, Bundle bundle = null)
        {
            if (viewModel == null)
            {
                return null;
            }

            bundle = bundle ?? new Bundle();

            // The enum is stored as its numeric value, so renumbering FilterTypeEnum would restore
            // a different filter from an older bundle.
            bundle?.PutInt(FilterTypeKey, (int)viewModel.FilterType);

            return bundle;
        }

        public static void LoadState(this CompletedAppointmentsViewModel viewModel, Bundle bundle)
        {
            if (viewModel == null || bundle == null)
            {
                return;
            }

            if (bundle.ContainsKey(FilterTypeKey))
            {
                // An absent key leaves FilterType as it is, so the bundle does not need to come
                // from SaveState.
                viewModel.FilterType = (CompletedAppointmentsViewModel.FilterTypeEnum)bundle.GetInt(FilterTypeKey);
            }
        }

    }
}
