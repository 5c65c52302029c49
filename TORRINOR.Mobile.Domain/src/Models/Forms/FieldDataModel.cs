/*
 * Pairs a form field id with an untyped value of any kind.
 */
namespace TORRINOR.Mobile.Domain.Models.Forms
{
    public class FieldDataModel
    {
        public int FieldId { get; set; }

        public object Value { get; set; }
    }
}
