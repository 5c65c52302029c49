/*
 * Holds one single-line custom form field in Value. The constructor loads Value from the API
 * model, both conversion methods take the base class's model and overwrite its Value, and Validate
 * turns a blank required entry into exactly one message. Otherwise Validate returns null.
 */
using System.Collections.Generic;
using TORRINOR.Mobile.Domain.Api.Models.Forms;
using TORRINOR.Mobile.Domain.Models.Forms;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Validation;
using TORRINOR.Mobile.UIController.Models.CustomFields.Base;

namespace TORRINOR.Mobile.UIController.Models.CustomFields
{
    /// <summary>
    /// Single-line text field. Its value, conversion and validation rules match the multi-line
    /// field.
    /// </summary>
    public class TextBoxFieldModel : CustomFieldModelBase
    {
        public override FieldTypeEnum FieldType
        {
            get { return FieldTypeEnum.TextBox; }
        }


        public string Value { get; set; }


        /// <summary>
        /// No trimming or length limit is applied here, so the text is passed back unchanged by
        /// both conversion methods.
        /// </summary>
        public TextBoxFieldModel(CustomFieldApiModel model) : base(model)
        {
            Value = model.Value;
        }

        public override FieldDataModel GetFieldDataModel()
        {
            var model = base.GetFieldDataModel();
            model.Value = Value;

            return model;
        }

        public override CustomFieldApiModel ToCustomFieldApiModel()
        {
            var model = base.ToCustomFieldApiModel();
            // Value is set after the base builds the model, so the outgoing model always reflects
            // the current text.
            model.Value = Value;

            return model;
        }

        /// <summary>
        /// Null means valid. A required field fails on null, empty or whitespace-only text.
        /// </summary>
        public override List<IValidationMessage> Validate()
        {
            // Read-only takes precedence over required, so a locked field is never flagged, even
            // when its text is empty.
            if (Readonly)
                return null;

            if (!Required)
                return null;

            // For example, a required field with Label "Name" and Value "" or "   " returns a list
            // holding only "Name is required."
            if (string.IsNullOrWhiteSpace(Value))
                return new List<IValidationMessage> {new ValidationMessage($"{Label} is required.")}; ;
            return null;
        }
    }
}
