/*
 * Holds a drop-down field's single selected option id and its options, and converts them to and
 * from the API model. The constructor narrows a long value to int, SetSelectedValue replaces or
 * clears the selection, and Validate flags a required, editable field left empty. ValueFormated
 * turns the selected id into the matching option's display name.
 */
using System.Collections.Generic;
using System.Linq;
using TORRINOR.Mobile.Domain.Api.Models.Forms;
using TORRINOR.Mobile.Domain.Models.Forms;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Validation;
using TORRINOR.Mobile.UIController.Models.CustomFields.Base;
using Newtonsoft.Json.Linq;

namespace TORRINOR.Mobile.UIController.Models.CustomFields
{
    public class SelectListFieldModel : CustomFieldModelBase
    {
        public override FieldTypeEnum FieldType => FieldTypeEnum.SelectList;
        public int? Value { get; private set; }
        public List<FieldOptionsModel> Options { get; }
        /// <summary>
        /// Returns the Name of the first option whose Id equals Value. It returns null when nothing
        /// is selected or no option matches, and Options must be non-null whenever a value is set.
        /// </summary>
        public string ValueFormated => Value != null ? Options.FirstOrDefault(x=>x.Id == Value)?.Name : null;

        public SelectListFieldModel(CustomFieldApiModel model) : base(model)
        {
            // A boxed long from JSON parsing is narrowed to int, so 7L becomes 7.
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
        /// Null clears the selection, and the id is not checked against Options.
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
