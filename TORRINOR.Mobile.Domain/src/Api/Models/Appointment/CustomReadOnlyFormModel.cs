/*
 * A read-only form: a field policy id and a list of fields, each with a label, description, field
 * type id and its value held as a string.
 */
using TORRINOR.Mobile.Domain.Models.Forms;
using System.Collections.Generic;

namespace TORRINOR.Mobile.Domain.Api.Models.Appointment
{
    public class CustomReadOnlyFieldModel
    {
        public int FieldId { get; set; }
        public string Label { get; set; }
        public string Description { get; set; }
        public int FieldTypeId { get; set; }
        /// <summary>
        /// Never null, since FieldTypeId is a non-nullable int.
        /// </summary>
        public FieldTypeEnum? FieldType => (FieldTypeEnum?)FieldTypeId;
        public string Value { get; set; }
    }
    public class ReadOnlyFormModel
    {
        public int FieldPolicyId { get; set; }
        public List<CustomReadOnlyFieldModel> Fields { get; set; }
    }
}
