/*
 * Wraps a quick-dial entry for display, deriving a label relative to the user's native language
 * and treating two items as equal when their Info.Id matches.
 */
using System;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.QuickDial;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Base;

namespace TORRINOR.Mobile.UIController.Models.ClientApp.CallSettings
{
    public class QuickDialItemModel: ModelBase, IEquatable<QuickDialItemModel>
    {
        public QuickDialInfoModel Info { get; }
        public bool AudioAllowed => Info.AudioAllowed;
        public bool VideoAllowed => Info.VideoAllowed;
        public string Text { get; }
        public string ServiceType => Info.ServiceType?.Name;
        public int CompanyAccountId => Info.CompanyAccountId;

        /// <summary>
        /// When either side's Code matches the native language, only the other language's
        /// EnglishName is shown; if neither matches, both are shown as "Language1 &gt; Language2".
        /// </summary>
        public QuickDialItemModel(QuickDialInfoModel quickDialInfo, Language nativeLanguage)
        {
            Info = quickDialInfo;
            if (Info.Language1.Code == nativeLanguage?.Code)
            {
                Text = Info.Language2.EnglishName;
            }
            else if(Info.Language2.Code == nativeLanguage?.Code)
            {
                Text = Info.Language1.EnglishName;
            }
            else
            {
                Text = $"{Info.Language1.EnglishName} > {Info.Language2.EnglishName}";
            }
        }

        public bool Equals(QuickDialItemModel other)
        {
            // Only Info.Id is compared, so items with the same id but different text or flags
            // count as equal.
            return other != null && other.Info.Id == Info.Id;
        }
    }
}
