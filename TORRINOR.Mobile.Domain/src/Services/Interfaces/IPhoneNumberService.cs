/*
 * Contract for phone numbers: an async Init, a check on international numbers, and formatting.
 */
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface IPhoneNumberService
    {
        Task Init();

        bool IsPossibleNumber(string internationalPhoneNumber);

        string FormattedPhoneNumber(string phoneNumber);
    }
}
