/*
 * Contract for lookup lists: languages, service types, genders and expense categories. The getters
 * are synchronous, the Update methods are async, and the Set methods hand in replacement lists
 * directly.
 */
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Expenses;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IDictionaryService
    {
        IList<Language> GetLanguages();
        /// <summary>
        /// Narrows the languages by communication type and by company account id.
        /// </summary>
        IList<Language> GetLanguagesFor(
            CommunicationTypeEnum communicationType,
            int companyAccountId);
        IList<ServiceType> GetServiceTypes();
        IList<ServiceType> GetServiceTypesFor(int companyAccountId);
        IList<GenderToCallEnum> GetGenders();
        IList<ExpenseCategoryModel> GetExpenseCategories();
        /// <summary>
        /// Looks up a single expense category by its id.
        /// </summary>
        ExpenseCategoryModel GetExpenseCategoryFor(int id);

        Task Update();
        Task UpdateLanguagePolicies();
        Task UpdateServiceTypePolicies();
        Task UpdateDictionaries();
        void SetLanguages(IList<Language> languages);
        void SetServiceTypes(IList<ServiceType> serviceTypes);
        void SetExpenseCategories(IList<ExpenseCategoryModel> expenseCategories);
        void Clear();
    }
}
