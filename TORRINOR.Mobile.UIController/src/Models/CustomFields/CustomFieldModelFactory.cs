/*
 * Maps an API field's FieldType to the matching field model subclass and passes the API model to
 * that subclass's constructor. Callers must handle a null result.
 */
using TORRINOR.Mobile.Domain.Api.Models.Forms;
using TORRINOR.Mobile.Domain.Models.Forms;
using TORRINOR.Mobile.UIController.Models.CustomFields.Base;

namespace TORRINOR.Mobile.UIController.Models.CustomFields
{
    public static class CustomFieldModelFactory
    {
        public static CustomFieldModelBase Create(CustomFieldApiModel model)
        {
            switch (model.FieldType)
            {
                case FieldTypeEnum.TextBox:
                    return new TextBoxFieldModel(model);
                case FieldTypeEnum.TextArea:
                    return new TextAreaFieldModel(model);
                case FieldTypeEnum.CheckBox:
                    return new CheckBoxFieldModel(model);
                case FieldTypeEnum.Radio:
                    return new RadioGroupFieldModel(model);
                case FieldTypeEnum.SelectList:
                    return new SelectListFieldModel(model);
                case FieldTypeEnum.SelectListMultiple:
                    return new SelectListMultipleFieldModel(model);
                // Display-only text gets no model and returns null, the same result as a type that
                // no case covers.
                case FieldTypeEnum.TextDisplay:
                    return null;
            }

            return null;
        }
    }
}
