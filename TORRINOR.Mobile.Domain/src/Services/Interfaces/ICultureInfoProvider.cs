/*
 * Supplies the System.Globalization number and date-time format objects used for formatting.
 */
using System.Globalization;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface ICultureInfoProvider
    {
        NumberFormatInfo GetNumberFormatInfo();
        DateTimeFormatInfo GetDateTimeFormatInfo();
    }
}
