/*
 * Describes a language policy, identified by the int Id that IEntity<int> expects, owned by a
 * company account and holding a list of per-language configs, each with an order and an enabled
 * flag.
 */
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Infrastructure.DataAccess.Interfaces;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Api.Models.Account
{
    public class LanguagePolicyModel : IEntity<int>
    {
        public int Id { get; set; }
        public int CommunicationTypeId { get; set; }
        /// <summary>
        /// Cast straight from the int with no range check, so the result is never null and may be a
        /// value the enum does not define.
        /// </summary>
        public CommunicationTypeEnum? CommunicationType => (CommunicationTypeEnum?)CommunicationTypeId;
        public string Name { get; set; }
        public string Description { get; set; }
        public List<LanguageConfigModel> LanguageConfigs { get; set; }
        public int CompanyAccountId { get; set; }
    }
    public class LanguageConfigModel
    {
        public int Id { get; set; }
        public int Order { get; set; }
        public bool Enabled { get; set; }
        public int LanguageId { get; set; }
        public Language Language { get; set; }
    }
}
