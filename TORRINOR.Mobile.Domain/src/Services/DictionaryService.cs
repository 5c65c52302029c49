/*
 * Caches reference data for the signed-in user in repositories, refreshes it from REST calls and
 * answers lookups from those caches. The cached data is languages, service types, expense
 * categories, and per-company language and service-type policies. Each set has its own lock
 * object, and readers and writers of a set take the same one, so a reader never copies a set while
 * it is being cleared and refilled. Update starts the three refreshes concurrently through
 * Task.Factory.StartNew, and policy lookups fall back to the full lists when no usable policy
 * exists. Language policies are also reloaded whenever the updates service raises
 * LanguagePolicyUpdated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Api.Models.Account;
using TORRINOR.Mobile.Domain.Api.Models.Expenses;
using TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Account;
using TORRINOR.Mobile.Domain.Models.Expenses;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;

namespace TORRINOR.Mobile.Domain.Services
{
    public class DictionaryService : IDictionaryService
    {
        private readonly IUpdatesService _updatesService;

        private readonly ILanguagePolicyRepository _languagePolicyRepository;
        private readonly IServiceTypePolicyRepository _serviceTypePolicyRepository;
        private readonly IExpenseCategoryRepository _expenseCategoryRepository;
        private readonly ILanguageRepository _languageRepository;
        private readonly IServiceTypeRepository _serviceTypeRepository;

        private readonly IMembershipService _membershipService;
        private readonly IApiModelProcessor _apiModelProcessor;
        private readonly IUserService _userService;
        private readonly IRestService _restService;

        /// <summary>
        /// Each lock guards one repository, both for reading and for the clear-then-refill done by
        /// the update and set methods.
        /// </summary>
        private readonly object _languagePolicyDataLock = new object();
        private readonly object _serviceTypePolicyDataLock = new object();
        private readonly object _serviceTypeDataLock = new object();
        private readonly object _languageDataLock = new object();
        private readonly object _expenseCategoryDataLock = new object();

        public DictionaryService(
            IApiModelProcessor apiModelProcessor,
            IUserService userService,
            IRestService restService,
            IUpdatesService updatesService,
            ILanguagePolicyRepository languagePolicyRepository,
            ILanguageRepository languageRepository,
            IServiceTypeRepository serviceTypeRepository,
            IMembershipService membershipService,
            IServiceTypePolicyRepository serviceTypePolicyRepository,
            IExpenseCategoryRepository expenseCategoryRepository)
        {
            _apiModelProcessor = apiModelProcessor;
            _userService = userService;
            _restService = restService;
            _languagePolicyRepository = languagePolicyRepository;
            _languageRepository = languageRepository;
            _serviceTypeRepository = serviceTypeRepository;
            _membershipService = membershipService;
            _updatesService = updatesService;
            _serviceTypePolicyRepository = serviceTypePolicyRepository;
            _expenseCategoryRepository = expenseCategoryRepository;

            // From construction on, every language-policy change reported by the updates service
            // triggers a fresh download of all language policies.
            _updatesService.LanguagePolicyUpdated += UpdatesSignalRServiceOnLanguagePolicyUpdated;
        }

        public IList<Language> GetLanguages()
        {
            // Unauthenticated callers get an empty list even when the repository still holds data;
            // the other getters do the same.
            if (!_userService.IsAuthenticated)
                return new List<Language>();

            lock (_languageDataLock)
            {
                // ToList runs inside the lock, so callers receive a copy sorted by FullName that
                // later refreshes cannot change.
                return _languageRepository.Items()
                    .OrderBy(x => x.FullName)
                    .ToList();
            }
        }

        public IList<Language> GetLanguagesFor(CommunicationTypeEnum communicationType, int companyAccountId)
        {
            if (!_userService.IsAuthenticated)
                return new List<Language>();

            LanguagePolicyModel languagePolicy;
            lock (_languagePolicyDataLock)
            {
                // Only the first policy matching both company and communication type is used; if
                // Items() returns null or nothing matches, languagePolicy stays null.
                languagePolicy = _languagePolicyRepository.Items()
                    ?.FirstOrDefault(x => x.CompanyAccountId == companyAccountId && x.CommunicationType == communicationType);
            }

            // Example: configs with Order 2 for language A and Order 1 for language B give [B, A].
            // A missing or empty config list falls through to all languages.
            if (languagePolicy?.LanguageConfigs != null && languagePolicy.LanguageConfigs.Count > 0)
                return languagePolicy.LanguageConfigs
                    .OrderBy(x => x.Order)
                    .Select(x => x.Language)
                    .ToList();

            // The policy lock is already released here, so the policy lock and the language lock
            // are never held together.
            return GetLanguages();
        }

        public IList<ServiceType> GetServiceTypes()
        {
            if (!_userService.IsAuthenticated)
                return new List<ServiceType>();

            lock (_serviceTypeDataLock)
            {
                return _serviceTypeRepository.Items()
                    .ToList();
            }
        }

        public IList<ServiceType> GetServiceTypesFor(int companyAccountId)
        {
            if (!_userService.IsAuthenticated)
                return new List<ServiceType>();

            CompanyPolicyModel serviceTypePolicy;
            lock (_serviceTypePolicyDataLock)
            {
                serviceTypePolicy = _serviceTypePolicyRepository.Items()
                    ?.FirstOrDefault(x => x.CompanyAccountId == companyAccountId);
            }

            // Example: policy ids {3, 7} and service types with ids 1, 3 and 5 give [3]. Ids with
            // no matching service type are dropped, so a policy can yield an empty list.
            if (serviceTypePolicy?.ListPolicyItemIds != null && serviceTypePolicy.ListPolicyItemIds.Count > 0)
            {
                var serviceTypes = GetServiceTypes();
                if (serviceTypes != null)
                    return serviceTypes.Where(s => serviceTypePolicy.ListPolicyItemIds.Contains(s.Id))
                        .ToList();
            }

            // Reached when there is no policy, its id list is empty, or GetServiceTypes returned
            // null.
            return GetServiceTypes();
        }

        public IList<GenderToCallEnum> GetGenders()
        {
            // Needs no authentication and no cache: the list comes from every defined value of the
            // enum.
            return GenderToCallEnum.GetValues(typeof(GenderToCallEnum)).Cast<GenderToCallEnum>().ToList();
        }

        public IList<ExpenseCategoryModel> GetExpenseCategories()
        {
            if (!_userService.IsAuthenticated)
                return new List<ExpenseCategoryModel>();

            lock (_expenseCategoryDataLock)
            {
                return _expenseCategoryRepository.Items()
                    .ToList();
            }
        }

        public ExpenseCategoryModel GetExpenseCategoryFor(int id)
        {
            // Copies the whole category list on each call; returns null when unauthenticated or
            // when no category has this id.
            return GetExpenseCategories().FirstOrDefault(x => x.Id == id);
        }

        public Task Update()
        {
            // The three refreshes use different locks, so they can run at the same time; an
            // exception in any of them faults the combined task.
            return Task.WhenAll(UpdateLanguagePolicies(), UpdateServiceTypePolicies(), UpdateDictionaries());
        }

        public Task UpdateLanguagePolicies()
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                    return;

                lock (_languagePolicyDataLock)
                {
                    // The repository is emptied before any download. A membership whose call fails
                    // or returns no data therefore has no policy afterwards, and GetLanguagesFor
                    // falls back to all languages for that company.
                    _languagePolicyRepository.Clear();
                    foreach (var membership in _membershipService.GetMemberships())
                    {
                        // The calls run while the lock is held, so GetLanguagesFor waits until
                        // every membership has been fetched.
                        var apiResult = _restService.AccountGetLanguagePolicy(membership.CompanyAccountId);
                        if (_apiModelProcessor.Process(apiResult) && apiResult.Data != null)
                        {
                            foreach (var languagePolicy in apiResult.Data)
                            {
                                // Stamps each policy with the company it was fetched for, because
                                // GetLanguagesFor looks policies up by CompanyAccountId.
                                languagePolicy.CompanyAccountId = membership.CompanyAccountId;
                                _languagePolicyRepository.Add(languagePolicy);
                            }
                        }
                    }
                }
            });
        }

        public Task UpdateServiceTypePolicies()
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                    return;

                lock (_serviceTypePolicyDataLock)
                {
                    _serviceTypePolicyRepository.Clear();
                    // One request returns the service-type policies for all companies; each is
                    // wrapped in a CompanyPolicyModel.
                    var apiResult =
                        _restService.AccountGetCompanyPolicies(ListPolicyTypeEnum.ServiceType);
                    if (_apiModelProcessor.Process(apiResult) && apiResult.Data != null && apiResult.Data.Policies != null)
                    {
                        foreach (var serviceTypePolicy in apiResult.Data.Policies)
                        {
                            _serviceTypePolicyRepository.Add(new CompanyPolicyModel(serviceTypePolicy));
                        }
                    }
                }
            });
        }

        public Task UpdateDictionaries()
        {
            return Task.Factory.StartNew(() =>
            {
                if (!_userService.IsAuthenticated)
                    return;

                // The request runs outside any lock. If Process rejects the result, all three
                // cached sets are left as they were, unlike the policy refreshes, which clear
                // first.
                var apiResult = _restService.DictionaryGetDictionaries();
                if (_apiModelProcessor.Process(apiResult))
                {
                    // The sets are replaced one after another under separate locks, so a reader
                    // may briefly see new languages next to old service types. A null Data clears
                    // all three sets.
                    SetLanguages(apiResult.Data?.Languages);
                    SetServiceTypes(apiResult.Data?.ServiceTypes);
                    SetExpenseCategories(apiResult.Data?.ExpenseCategories?.Select(x =>
                            new ExpenseCategoryModel(x))
                        .ToList());
                }
            });
        }

        /// <summary>
        /// Replaces the whole set; passing null leaves it empty. UpdateDictionaries calls the three
        /// set methods, which can also be called directly.
        /// </summary>
        public void SetLanguages(IList<Language> languages)
        {
            lock (_languageDataLock)
            {
                _languageRepository.Clear();

                if (languages != null)
                {
                    _languageRepository.Add(languages);
                }
            }
        }

        public void SetServiceTypes(IList<ServiceType> serviceTypes)
        {
            lock (_serviceTypeDataLock)
            {
                _serviceTypeRepository.Clear();

                if (serviceTypes != null)
                {
                    _serviceTypeRepository.Add(serviceTypes);
                }
            }
        }

        public void SetExpenseCategories(IList<ExpenseCategoryModel> expenseCategories)
        {
            lock (_expenseCategoryDataLock)
            {
                _expenseCategoryRepository.Clear();

                if (expenseCategories != null)
                {
                    _expenseCategoryRepository.Add(expenseCategories);
                }
            }
        }

        public void Clear()
        {
            // The locks are taken one at a time, so a concurrent reader can see some sets already
            // cleared and others still filled.
            lock (_languagePolicyDataLock)
            {
                _languagePolicyRepository.Clear();
            }

            lock (_serviceTypePolicyDataLock)
            {
                _serviceTypePolicyRepository.Clear();
            }

            lock (_languageDataLock)
            {
                _languageRepository.Clear();
            }

            lock (_serviceTypeDataLock)
            {
                _serviceTypeRepository.Clear();
            }

            lock (_expenseCategoryDataLock)
            {
                _expenseCategoryRepository.Clear();
            }
        }

        /// <summary>
        /// Event handlers must return void, so the refresh is awaited here and no task goes back to
        /// the raiser.
        /// </summary>
        private async void UpdatesSignalRServiceOnLanguagePolicyUpdated(object sender, System.EventArgs e)
        {
            await UpdateLanguagePolicies();
        }
    }
}
