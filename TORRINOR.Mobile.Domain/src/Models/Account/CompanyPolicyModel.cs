/*
 * Entity built from a company policy DTO and keyed by its company account id.
 */
using System.Collections.Generic;
using TORRINOR.Mobile.Domain.Api.Models.Account;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;
namespace TORRINOR.Mobile.Domain.Models.Account
{
    public class CompanyPolicyModel : IEntity<int>
    {
        public int Id => CompanyAccountId;

        public int CompanyAccountId { get; }

        public List<int> ListPolicyItemIds { get; }

        public CompanyPolicyModel(CompanyPolicyDTO companyPolicyDTO)
        {
            CompanyAccountId = companyPolicyDTO.CompanyAccountId;
            // A null id list from the DTO becomes an empty list, so callers need no null check.
            ListPolicyItemIds = companyPolicyDTO.ListPolicyItemIds ?? new List<int>();
        }
    }
}
