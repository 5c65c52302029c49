/*
 * Turns one membership account into display fields: the company image and name, plus a summary
 * line with the full name, enabled state and role description, shaped as "<full name> (Enabled,
 * <role>)".
 */
using TORRINOR.Mobile.Domain.Api.Models.Membership;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;

namespace TORRINOR.Mobile.UIController.Models.TranslatorApp.Membership
{
    public class AccountItemModel : ModelBase
    {
        public string ImageUrl { get; private set; }
        public string CompanyName { get; private set; }
        public string AccountInfo { get; private set; }

        public AccountItemModel(AccountModel account)
        {
            ImageUrl = account.CompanyImageUrl;
            CompanyName = account.CompanyName;

            string enabledStatus = (account.IsDisabled) ? "Disabled" : "Enabled";
            // A null Role leaves the last slot empty, giving "<full name> (Enabled, )".
            string role = account.Role?.Description();

            AccountInfo = $"{account.FullName} ({enabledStatus}, {role})";
        }
    }
}
