/*
 * Immutable id, label and string value, all set once in the constructor and exposed through
 * get-only properties.
 */
namespace TORRINOR.Mobile.UIController.Models.CustomFields
{
    public class ReadOnlyFieldModel
    {
        public int Id { get; }
        public string Label { get; }
        public string Value { get; }


        public ReadOnlyFieldModel(int id, string label, string value)
        {
            Id = id;
            Label = label;
            Value = value;
        }
    }
}
