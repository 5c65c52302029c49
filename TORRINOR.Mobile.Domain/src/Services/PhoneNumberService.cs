/*
 * Formats and checks phone numbers with the libphonenumber port, using region code "ZZ" (the
 * library's unknown region). Numbers are therefore read as international and need a leading '+'
 * with a country code. One AsYouTypeFormatter is created on first use and reused.
 * FormattedPhoneNumber clears it, feeds the input one character at a time and keeps the
 * formatter's latest output.
 */
using TORRINOR.Mobile.Domain.Services.Interfaces;
using PhoneNumbers;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services
{
    public class PhoneNumberService : IPhoneNumberService
    {
        private const string InvariantRegionCode = "ZZ";

        private AsYouTypeFormatter _formatter;

        public Task Init()
        {
            return Task.Factory.StartNew(() =>
            {
                // Creates the formatter and feeds it a few characters on a background task. The
                // leftover input does not matter, because FormattedPhoneNumber clears the
                // formatter before using it.
                AsYouTypeFormatter formatter = GetOrCreateFormatter();
                formatter.InputDigit('+');
                formatter.InputDigit('1');
                formatter.InputDigit('1');
            });
        }

        public bool IsPossibleNumber(string phoneNumber)
        {
            return PhoneNumberUtil.GetInstance().IsPossibleNumber(phoneNumber, InvariantRegionCode);
        }

        public string FormattedPhoneNumber(string phoneNumber)
        {
            string formatedNumber = string.Empty;
            var formatter = GetOrCreateFormatter();
            formatter.Clear();

            // Spaces and hyphens are dropped before input, so "+1 212-555" is fed as "+1212555".
            // An empty string returns an empty string.
            foreach (var digit in phoneNumber)
            {
                switch (digit)
                {
                    case ' ':
                    case '-':
                        break;
                    default:
                        formatedNumber = formatter.InputDigit(digit);
                        break;
                }
            }

            return formatedNumber;
        }

        private AsYouTypeFormatter GetOrCreateFormatter()
        {
            return this._formatter ?? (this._formatter = PhoneNumberUtil.GetInstance().GetAsYouTypeFormatter(InvariantRegionCode));
        }
    }
}
