using System.Collections.Generic;
using TORRINOR.Mobile.Domain.Models.Forms;

namespace TORRINOR.Mobile.Domain.Api.Models.Forms
{
    /// <summary>
    /// A server-defined form, such as the pre-call form.
    /// </summary>
    public class FormApiModel
    {
        public List<CustomFieldApiModel> Fields { get; set; }
    }

    /// <summary>
    /// One form field; Value is text, an option id (long) or an array of option ids, as the field
    /// type needs.
    /// </summary>
    public class CustomFieldApiModel
    {
        public int FieldId { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public int FieldTypeId { get; set; }
        public FieldTypeEnum? FieldType => (FieldTypeEnum?)FieldTypeId;
        public bool Required { get; set; }
        public bool Readonly { get; set; }
        public dynamic Value { get; set; }
        public List<FieldOptionsModel> Options { get; set; }
    }

    public class FieldOptionsModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }
        public bool IsDeleted { get; set; }
    }
}
