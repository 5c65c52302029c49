/*
 * Restores an OnDemandCallViewModel from an Android Bundle by turning stored ids back into the
 * option objects the view model currently offers. Each value is applied only when its key is
 * present. Ids are looked up in GetGenders, GetLanguages, GetServiceTypes and Memberships, so
 * those must already hold their options before this runs. An id that matches no option can leave
 * the property null.
 */
using System.Linq;
using Android.Runtime;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.UIController.Models.ClientApp.CallSettings;
using Bundle = Android.OS.Bundle;

namespace TORRINOR.Mobile.Android.Helpers.BundleExtensions
{
    /// <summary>
    /// Android Bundle extensions for <see cref="TORRINOR.Mobile.UIController.Models.ClientApp.CallSettings.OnDemandCallViewModel"/> class.
    /// </summary>
    public static class OnDemandCallViewModelBundleExtensions
    {
        private const string IsVideoConnectionKey = "IsVideoConnection";
        /// <summary>
        /// These keys come from property names through nameof, so renaming a property changes its
        /// key, and whatever writes the bundle must use the same strings.
        /// </summary>
        private const string GenderToCallKey = nameof(OnDemandCallViewModel.GenderToCall);
        private const string LanguageToKey = "LanguageTo";
        private const string NativeLanguageKey = nameof(OnDemandCallViewModel.NativeLanguage);
        private const string ServiceTypeKey = nameof(OnDemandCallViewModel.ServiceType);
        private const string DefaultMembershipKey = nameof(OnDemandCallViewModel.DefaultMembership);

        /// <summary>
        /// Load saved state from the bundle.
        /// </summary>
        /// <param name="viewModel">Target view model.</param>
        /// <param name="savedInstanceState"><see cref="Bundle"/> instance with saved state.</param>
        [Preserve]
        public static void LoadState(this OnDemandCallViewModel viewModel,
                                     Bundle savedInstanceState)
        {
            // A null bundle, for example on first creation with no saved state, leaves the view
            // model untouched.
            if (viewModel is null)
            {
                return;
            }

            if (savedInstanceState is null)
            {
                return;
            }

            if (savedInstanceState.ContainsKey(IsVideoConnectionKey))
            {
                viewModel.IsVideo = savedInstanceState.GetBoolean(IsVideoConnectionKey);
            }

            if (savedInstanceState.ContainsKey(GenderToCallKey))
            {
                // The stored int is cast to GenderToCallEnum and compared with each offered
                // gender. If the list is non-null but nothing matches, GenderToCall becomes null.
                var genderId = savedInstanceState.GetInt(GenderToCallKey,
                                                         3);

                var genders = viewModel.GetGenders();
                if (genders != null)
                {
                    viewModel.GenderToCall = genders
                        .FirstOrDefault(gender => gender?.GenderToCall == (GenderToCallEnum)genderId);
                }
            }

            // One language list is fetched here and used for both the target-language and
            // native-language lookups.
            var languages = viewModel.GetLanguages();
            if (savedInstanceState.ContainsKey(LanguageToKey))
            {
                var languageToId = savedInstanceState.GetInt(LanguageToKey, default);
                // An id of 0 counts as no selection and leaves Language unchanged. A nonzero id
                // with no matching language sets Language to null.
                if (languageToId != default)
                {
                    if (languages != null)
                    {
                        viewModel.Language = languages.FirstOrDefault(language => language.Language?.Id == languageToId);
                    }
                }
            }

            if (savedInstanceState.ContainsKey(NativeLanguageKey))
            {
                var nativeLanguageId = savedInstanceState.GetInt(NativeLanguageKey, default);
                if (nativeLanguageId != default)
                {
                    if (languages != null)
                    {
                        viewModel.NativeLanguage =
                            languages.FirstOrDefault(language => language.Language?.Id == nativeLanguageId);
                    }
                }
            }

            if (savedInstanceState.ContainsKey(ServiceTypeKey))
            {
                var serviceTypeId = savedInstanceState.GetInt(ServiceTypeKey, default);
                // Service types are fetched before the zero check, and the same rules apply: 0 is
                // skipped, and an unmatched id yields null.
                var serviceTypes = viewModel.GetServiceTypes();
                if (serviceTypeId != default)
                {
                    if (serviceTypes != null)
                    {
                        viewModel.ServiceType = serviceTypes.FirstOrDefault(serviceType => serviceType.ServiceType?.Id == serviceTypeId);
                    }
                }
            }

            if (savedInstanceState.ContainsKey(DefaultMembershipKey))
            {
                var defaultMembershipId = savedInstanceState.GetInt(DefaultMembershipKey, default);
                if (defaultMembershipId != default)
                {
                    var defaultCompanyAccount =
                        viewModel.Memberships.FirstOrDefault(m => m.Id == defaultMembershipId);
                    // Unlike the other lookups, an unmatched membership id leaves
                    // DefaultMembership as it was instead of clearing it.
                    if (defaultCompanyAccount != null)
                    {
                        viewModel.DefaultMembership = defaultCompanyAccount;
                    }
                }
            }
        }
    }
}
