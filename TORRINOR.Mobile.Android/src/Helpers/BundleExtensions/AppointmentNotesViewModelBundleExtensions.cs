/*
 * Copies an AppointmentNotesViewModel's appointment id and reply text into an Android Bundle and
 * back, so the notes screen can rebuild its state. SaveState writes both values, into the given
 * bundle or a new one. LoadState only overwrites the properties whose key is present, so a bundle
 * saved elsewhere leaves the other property untouched.
 */
using Android.OS;
using TORRINOR.Mobile.UIController.Models.Note;

namespace TORRINOR.Mobile.Android.Helpers.BundleExtensions
{
    public static class AppointmentNotesViewModelBundleExtensions
    {
        /// <summary>
        /// nameof makes each key string equal its constant's name, so renaming a constant changes
        /// the stored key and older saved bundles would no longer match.
        /// </summary>
        private const string AppointmentIdKey = nameof(AppointmentIdKey);
        private const string ReplyKey = nameof(ReplyKey);

        public static Bundle SaveState(this AppointmentNotesViewModel viewModel, Bundle bundle = null)
        {
            if (viewModel == null)
            {
                return null;
            }

            // A caller may pass an existing bundle to add these keys next to its own; otherwise a
            // new one is created and returned.
            bundle = bundle ?? new Bundle();

            bundle?.PutInt(AppointmentIdKey, viewModel.AppointmentId);
            bundle?.PutString(ReplyKey, viewModel.Reply);

            return bundle;
        }

        public static void LoadState(this AppointmentNotesViewModel viewModel, Bundle bundle)
        {
            if (viewModel == null || bundle == null)
            {
                return;
            }

            // The ContainsKey checks keep the view model's current values when a key is absent,
            // rather than resetting them to the bundle's defaults of 0 and null.
            if (bundle.ContainsKey(AppointmentIdKey))
            {
                viewModel.AppointmentId = bundle.GetInt(AppointmentIdKey);
            }
            if (bundle.ContainsKey(ReplyKey))
            {
                viewModel.Reply = bundle.GetString(ReplyKey);
            }
        }


    }
}
