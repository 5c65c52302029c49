/*
 * Formats a phone number for display and tests whether it could be valid.
 */
namespace TORRINOR.Mobile.UIController.Models.CurrentCall.Interfaces
{
    public interface IDialPadViewModel
    {
        string FormattedPhoneNumber(string phoneNumber);

        bool IsPossibleNumber(string phoneNumber);
    }
}
