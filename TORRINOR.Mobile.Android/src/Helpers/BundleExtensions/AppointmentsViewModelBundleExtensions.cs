/*
 * Saves and restores the filter selection of AppointmentsViewModel through an Android Bundle. The
 * enum is stored as its int value under a single key, and loading only changes the filter when
 * that key is present.
 */
using Android.OS;
using TORRINOR.Mobile.UIController.Models.TranslatorApp.Appointment;

namespace TORRINOR.Mobile.Android.Helpers.BundleExtensions
{
    public static class AppointmentsViewModelBundleExtensions
    {
        private const string FilterTypeKey = nameof(FilterTypeKey);

        public static Bundle SaveState(this AppointmentsViewModel viewModel, Bundle bundle = null)
        {
            if (viewModel == null)
            {
                return null;
            }

            bundle = bundle ?? new Bundle();

            // The enum is stored as an int, so its members' numeric values must not change between
            // saving and restoring.
            bundle?.PutInt(FilterTypeKey, (int)viewModel.FilterType);

            return bundle;
        }

        public static void LoadState(this AppointmentsViewModel viewModel, Bundle bundle)
        {
            if (viewModel == null || bundle == null)
            {
                return;
            }

            if (bundle.ContainsKey(FilterTypeKey))
            {
                // The stored int is cast straight back to FilterTypeEnum; when the key is missing,
                // the view model keeps its current filter.
                viewModel.FilterType = (AppointmentsViewModel.FilterTypeEnum)bundle.GetInt(FilterTypeKey);
            }
        }

    }
}
