/*
 * Plain data carriers: a list of entries, each pairing one company account id with a list of
 * policy item ids.
 */
using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Api.Models.Account
{
    public class CompanyListPoliciesDTO
    {
        public List<CompanyPolicyDTO> Policies { get; set; }
    }

    public class CompanyPolicyDTO
    {
        public int CompanyAccountId { get; set; }
        public List<int> ListPolicyItemIds { get; set; }
    }
}
