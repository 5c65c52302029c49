/*
 * Describes a dialog button by id, label, integer positivity, enabled and visible flags, and a
 * click action.
 */
namespace TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs
{
    public interface IDialogButtonModel
    {
        string Id { get; }

        string Label { get; }

        int Positivity { get; }

        bool Enabled { get; }

        bool Visible { get; }

        void OnClick();
    }
}
