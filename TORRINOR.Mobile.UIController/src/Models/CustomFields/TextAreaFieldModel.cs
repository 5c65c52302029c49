/*
 * Holds one multi-line custom form field. The constructor copies the text from the API model, and
 * each conversion method takes the model built by the base class and overwrites its Value with the
 * current text. Validate gives either one "required" message or null, so callers treat null as
 * valid.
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
    /// Multi-line text field. It stores the raw text and checks only presence.
    /// </summary>
    public class TextAreaFieldModel : CustomFieldModelBase
    {
        public override FieldTypeEnum FieldType
        {
            get { return FieldTypeEnum.TextArea; }
        }


        public string Value { get; set; }


        /// <summary>
        /// Value is copied as is, with no trimming or length check, so leading and trailing
        /// whitespace survive a round trip.
        /// </summary>
        public TextAreaFieldModel(CustomFieldApiModel model) : base(model)
        {
            Value = model.Value;
        }

        public override FieldDataModel GetFieldDataModel()
        {
            var model = base.GetFieldDataModel();
            // This is assigned after the base call, so the returned model carries the current,
            // possibly edited text, including null.
            model.Value = Value;

            return model;
        }

        public override CustomFieldApiModel ToCustomFieldApiModel()
        {
            var model = base.ToCustomFieldApiModel();
            model.Value = Value;

            return model;
        }

        /// <summary>
        /// Whitespace-only text counts as empty when the field is required. Read-only and optional
        /// fields return null.
        /// </summary>
        public override List<IValidationMessage> Validate()
        {
            // The read-only check comes before the required check, so a read-only required field
            // with blank text still passes.
            if (Readonly)
                return null;

            if (!Required)
                return null;

            // For example, Value " \n " on a required field labelled "Notes" returns one message,
            // "Notes is required."
            if (string.IsNullOrWhiteSpace(Value))
                return new List<IValidationMessage> {new ValidationMessage($"{Label} is required.")}; ;
            return null;
        }
    }
}
