/*
 * Common base for custom form fields. It copies the shared attributes from the API model once, at
 * construction. Each field type then adds its own value to the submitted field data and to the API
 * model, and supplies its own validation.
 */
using System.Collections.Generic;
using TORRINOR.Mobile.Domain.Api.Models.Forms;
using TORRINOR.Mobile.Domain.Models.Forms;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Validation;

namespace TORRINOR.Mobile.UIController.Models.CustomFields.Base
{
    public abstract class CustomFieldModelBase
    {
        public int FieldId { get; }
        public string Label { get; }
        public string Description { get; }
        public bool Required { get; }
        public bool Readonly { get; }

        public abstract FieldTypeEnum FieldType { get; }
        
        protected CustomFieldModelBase(CustomFieldApiModel model)
        {
            FieldId = model.FieldId;
            Label = model.Label;
            Description = model.Description;
            Required = model.Required;
            Readonly = model.Readonly;
        }

        public virtual FieldDataModel GetFieldDataModel()
        {
            // Carries only the field ID; subclasses add their value.
            return new FieldDataModel
            {
                FieldId = FieldId
            };
        }

        public virtual CustomFieldApiModel ToCustomFieldApiModel()
        {
            return new CustomFieldApiModel
            {
                FieldId = FieldId,
                Label = Label,
                Description = Description,
                FieldTypeId = (int) FieldType,
                Required = Required,
                Readonly = Readonly
            };
        }

        /// <summary>
        /// Implementations in this code return null when the field is valid.
        /// </summary>
        public abstract List<IValidationMessage> Validate();
    }
}
