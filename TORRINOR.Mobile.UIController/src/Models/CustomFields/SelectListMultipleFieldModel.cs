/*
 * Multi-select custom field that holds the chosen option IDs in Value alongside the available
 * Options. The constructor takes the value either from a Newtonsoft JSON array or as it is.
 * SetSelectedValues replaces it, and the stored IDs then flow into the submitted field data, the
 * API model and validation.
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
    public class SelectListMultipleFieldModel : CustomFieldModelBase
    {
        public override FieldTypeEnum FieldType
        {
            get { return FieldTypeEnum.SelectListMultiple; }
        }


        public List<int> Value { get; private set; }
        public List<FieldOptionsModel> Options { get; }
        public string ValueFormated
        {
            get
            {
                // Joins option names in Value order and skips IDs with no matching option. For
                // example, options 1 "A" and 2 "B" with Value [2, 5, 1] give "B, A". An empty
                // Value gives an empty string, and a null Value gives null.
                return Value?.Where(v => Options.Any(x => x.Id == v)).Aggregate(string.Empty, (s, v) =>
                    s == string.Empty ?  Options.FirstOrDefault(x=>x.Id == v).Name : $"{s}, {Options.FirstOrDefault(x => x.Id == v).Name}");
            }
        }
        

        public SelectListMultipleFieldModel(CustomFieldApiModel model) : base(model)
        {
            // A value deserialised as a JSON array is converted to a list of integers.
            if (model.Value is JArray ar)
            {
                Value = ar.ToObject<List<int>>();
            }
            else
            {
                Value = model.Value;
            }

            Options = model.Options;
        }

        public override FieldDataModel GetFieldDataModel()
        {
            var model = base.GetFieldDataModel();
            // Copied to an array; a null Value stays null.
            model.Value = Value?.ToArray();

            return model;
        }

        public override CustomFieldApiModel ToCustomFieldApiModel()
        {
            var model = base.ToCustomFieldApiModel();
            model.Options = Options;
            model.Value = Value;

            return model;
        }

        public void SetSelectedValues(List<int> fieldOptionIds)
        {
            Value = fieldOptionIds;
        }

        public override List<IValidationMessage> Validate()
        {
            // Read-only and optional fields always pass; only a required, editable field with
            // nothing selected yields a message.
            if (Readonly)
                return null;

            if (!Required)
                return null;

            if (Value == null || Value.Count == 0)
                return new List<IValidationMessage> {new ValidationMessage($"At least one option for {Label} must be selected.")};
            return null;
        }
    }
}
