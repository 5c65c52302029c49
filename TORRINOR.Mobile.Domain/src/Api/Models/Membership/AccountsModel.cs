/*
 * Lists the company accounts of the user, each with company name and image, a disabled flag, an
 * optional role and a full name.
 */
using System.Collections.Generic;
using TORRINOR.Mobile.Domain.Models.Account;

namespace TORRINOR.Mobile.Domain.Api.Models.Membership
{
    /// <summary>
    /// The company accounts the signed-in interpreter belongs to.
    /// </summary>
    public class AccountsModel
    {
        public List<AccountModel> Accounts { get; set; }
    }

    public class AccountModel
    {
        public string CompanyImageUrl { get; set; }
        public string CompanyName { get; set; }
        public bool IsDisabled { get; set; }
        public AccountRoleEnum? Role { get; set; }
        public string FullName { get; set; }
    }
}
