/*
 * Wraps a GenderToCallEnum as a selection list item. The enum name becomes Value and its
 * title-cased description becomes Text. Equality compares only the wrapped enum value.
 */
using System;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.UIController.Models.Common;

namespace TORRINOR.Mobile.UIController.Models.ClientApp.CallSettings
{
    public class GenderToCallSelectionListItemModel: SelectionListItemModel, IEquatable<GenderToCallSelectionListItemModel>
    {
        public GenderToCallEnum GenderToCall { get; private set; }

        public override String Value => GenderToCall.ToString();
        public override String Text => GenderToCall.Description().ToTitleCase();

        public GenderToCallSelectionListItemModel(GenderToCallEnum genderToCall)
        {
            GenderToCall = genderToCall;
        }

        public Boolean Equals(GenderToCallSelectionListItemModel other)
        {
            // A null other gives false, because the lifted comparison of a null nullable against a
            // real enum value is false.
            return other?.GenderToCall == GenderToCall;
        }
    }
}
