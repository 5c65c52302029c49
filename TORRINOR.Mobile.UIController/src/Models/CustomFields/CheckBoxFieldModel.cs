/*
 * Holds a check-box custom field's selected option ids as a list of ints and converts between that
 * list and the API model. The constructor turns a JSON array value into a List<int>, and otherwise
 * takes the value as it stands. AddSelectedValue and RemoveSelectedValue keep the list free of
 * duplicates and create it when it is null. Validate reports a message only when the field is
 * editable, required and has nothing selected.
 */
using System.Collections.Generic;
using TORRINOR.Mobile.Domain.Api.Models.Forms;
using TORRINOR.Mobile.Domain.Models.Forms;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Validation;
using TORRINOR.Mobile.UIController.Models.CustomFields.Base;
using Newtonsoft.Json.Linq;

namespace TORRINOR.Mobile.UIController.Models.CustomFields
{
    public class CheckBoxFieldModel : CustomFieldModelBase
    {
        public override FieldTypeEnum FieldType => FieldTypeEnum.CheckBox;
        public List<int> Value { get; private set; }
        public List<FieldOptionsModel> Options { get; }

        public CheckBoxFieldModel(CustomFieldApiModel model) : base(model)
        {
            // A JArray from JSON parsing is converted by ToObject, so [3,7] becomes a List<int>
            // holding 3 and 7.
            if (model.Value is JArray jArray)
                Value = jArray.ToObject<List<int>>();
            else
                Value = model.Value;
            Options = model.Options;
        }

        public override FieldDataModel GetFieldDataModel()
        {
            var result = base.GetFieldDataModel();
            // The null-conditional keeps a null Value as null instead of turning it into an empty
            // array.
            result.Value = Value?.ToArray();
            return result;
        }

        public override CustomFieldApiModel ToCustomFieldApiModel()
        {
            var result = base.ToCustomFieldApiModel();
            result.Options = Options;
            result.Value = Value;
            return result;
        }

        public void AddSelectedValue(int fieldOptionId)
        {
            if (Value == null)
                Value = new List<int>();

            // The Contains check keeps each option id at most once, so adding 5 twice leaves a
            // single 5.
            if (!Value.Contains(fieldOptionId))
                Value.Add(fieldOptionId);
        }

        public void RemoveSelectedValue(int fieldOptionId)
        {
            // After this call Value is never null, even when it started as null and the id was
            // absent.
            if (Value == null)
                Value = new List<int>();

            if (Value.Contains(fieldOptionId))
                Value.Remove(fieldOptionId);
        }

        /// <summary>
        /// Read-only and optional fields are never checked, and null rather than an empty list
        /// means there is nothing to report.
        /// </summary>
        public override List<IValidationMessage> Validate()
        {
            if (Readonly)
                return null;

            if (!Required)
                return null;

            if (Value == null || Value.Count == 0)
                return new List<IValidationMessage>() {new ValidationMessage($"At least one option for {Label} must be selected.")};

            return null;
        }
    }
}
