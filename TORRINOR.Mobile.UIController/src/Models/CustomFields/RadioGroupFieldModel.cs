/*
 * Holds a radio group's single selected option id as a nullable int, together with its options.
 * The constructor narrows a long value to int. GetFieldDataModel and ToCustomFieldApiModel copy
 * the selection into the outgoing models, and Validate flags a required, editable field that has
 * no selection.
 */
using System.Collections.Generic;
using TORRINOR.Mobile.Domain.Api.Models.Forms;
using TORRINOR.Mobile.Domain.Models.Forms;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Validation;
using TORRINOR.Mobile.UIController.Models.CustomFields.Base;

namespace TORRINOR.Mobile.UIController.Models.CustomFields
{
    public class RadioGroupFieldModel : CustomFieldModelBase
    {
        public override FieldTypeEnum FieldType => FieldTypeEnum.Radio;
        public int? Value { get; private set; }
        public List<FieldOptionsModel> Options { get; }

        public RadioGroupFieldModel(CustomFieldApiModel model) : base(model)
        {
            // JSON integers can arrive boxed as long, so the cast turns 42L into 42 before it is
            // stored in the int? property.
            if (model.Value is long l)
                Value = (int)l;
            else
                Value = model.Value;
            Options = model.Options;
        }

        public override FieldDataModel GetFieldDataModel()
        {
            var result = base.GetFieldDataModel();
            result.Value = Value;
            return result;
        }

        public override CustomFieldApiModel ToCustomFieldApiModel()
        {
            var result = base.ToCustomFieldApiModel();
            result.Options = Options;
            result.Value = Value;
            return result;
        }


        /// <summary>
        /// Passing null clears the selection, and the id is not checked against Options.
        /// </summary>
        public void SetSelectedValue(int? fieldOptionId)
        {
            Value = fieldOptionId;
        }

        public override List<IValidationMessage> Validate()
        {
            if (Readonly)
                return null;

            if (!Required)
                return null;

            if (!Value.HasValue)
                return new List<IValidationMessage>() { new ValidationMessage($"{Label} is required.") };

            return null;
        }
    }
}
