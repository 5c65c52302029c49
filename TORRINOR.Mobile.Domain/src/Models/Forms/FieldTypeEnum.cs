namespace TORRINOR.Mobile.Domain.Models.Forms
{
    /// <summary>
    /// Field kinds are numbered from 1, so a default of 0 is no field type.
    /// </summary>
    public enum FieldTypeEnum
    {
        TextBox = 1,
        TextArea = 2,
        CheckBox = 3,
        Radio = 4,
        SelectList = 5,
        SelectListMultiple = 6,
        DatePicker = 7,
        /// <summary>
        /// Display-only text; it has no editable value.
        /// </summary>
        TextDisplay = 8,
    }
}
