/*
 * Plain data holder for a dialog button: an Id, a label and an integer Positivity.
 */
namespace TORRINOR.Mobile.Infrastructure.Common.Dialogs.Data
{
    public class ButtonData
    {
        public string Id { get; set; }
        public string Label { get; set; }
        public int Positivity { get; set; }
    }
}
