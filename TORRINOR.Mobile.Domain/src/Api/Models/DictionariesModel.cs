/*
 * Bundles three lookup lists into one model: languages, service types and expense categories.
 */
using System.Collections.Generic;
using TORRINOR.Mobile.Domain.Api.Models.Expenses;
using TORRINOR.Mobile.Domain.Models;

namespace TORRINOR.Mobile.Domain.Api.Models
{
    public class DictionariesModel
    {
        public List<Language> Languages { get; set; }
        public List<ServiceType> ServiceTypes { get; set; }
        public List<ExpenseCategoryDTO> ExpenseCategories { get; set; }
    }
}
