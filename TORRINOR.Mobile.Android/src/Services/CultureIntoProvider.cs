/*
 * Supplies .NET number and date formatting rules taken from the device's Android locale and
 * date/time settings. Each getter builds its info object on the first call and caches it in a
 * field, so this instance does not see later changes to device settings. Only the decimal
 * separator and the short date, long date, month-day and short time patterns are copied.
 * Everything else keeps the defaults of a newly constructed info object.
 */
using System.Globalization;
using Android.Content;
using Android.OS;
using Java.Text;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using DateFormat = Android.Text.Format.DateFormat;

namespace TORRINOR.Mobile.Android.Services
{
    public class CultureIntoProvider : ICultureInfoProvider
    {
        private readonly Context _context;
        private NumberFormatInfo _numberFormatInfo;
        private DateTimeFormatInfo _dateTimeFormatInfo;

        public CultureIntoProvider(Context context)
        {
            _context = context;
        }

        public NumberFormatInfo GetNumberFormatInfo()
        {
            if (_numberFormatInfo == null)
            {
                // On API 28 and above the separator is read as a string from the ICU symbols.
                // Older versions read java.text's separator char and convert it to a string.
                if ((int)Build.VERSION.SdkInt >= 28) // Android P (9.0) or higher
                {
                    #pragma warning disable CS0618 // Type or member is obsolete
                    string result = global::Android.Icu.Text.DecimalFormatSymbols.Instance.DecimalSeparatorString;
                    #pragma warning restore CS0618 // Type or member is obsolete
                    _numberFormatInfo = new NumberFormatInfo() { NumberDecimalSeparator = result };
                }
                else
                {
                    string result = DecimalFormatSymbols.Instance.DecimalSeparator.ToString();
                    _numberFormatInfo = new NumberFormatInfo() { NumberDecimalSeparator = result };
                }
            }

            return _numberFormatInfo;
        }

        public DateTimeFormatInfo GetDateTimeFormatInfo()
        {
            if (_dateTimeFormatInfo == null)
            {
                _dateTimeFormatInfo = new DateTimeFormatInfo();

                var shortDateFormat = DateFormat.GetDateFormat(_context);
                // A pattern is copied only when Android returns a SimpleDateFormat; otherwise the
                // default pattern stays.
                if (shortDateFormat is SimpleDateFormat shortDateFormatter)
                {
                    _dateTimeFormatInfo.ShortDatePattern = shortDateFormatter.ToLocalizedPattern();
                }

                var longDateFormat = DateFormat.GetLongDateFormat(_context);
                if (longDateFormat is SimpleDateFormat longDateFormatter)
                {
                    _dateTimeFormatInfo.LongDatePattern = longDateFormatter.ToLocalizedPattern();
                }

                var mediumDateFormat = DateFormat.GetMediumDateFormat(_context);
                if (mediumDateFormat is SimpleDateFormat mediumDateFormatter)
                {
                    // Builds a month-day pattern by stripping the year letters from the medium
                    // date pattern. Example: "MMM d, y" becomes "MMM d, ", Trim gives "MMM d,",
                    // and trimming commas and dots gives "MMM d".
                    var monthDayPattern = mediumDateFormatter.ToLocalizedPattern();
                    monthDayPattern = monthDayPattern.Replace("y", "");
                    monthDayPattern = monthDayPattern.Replace("Y", "");
                    monthDayPattern = monthDayPattern.Replace("  ", " ");
                    monthDayPattern = monthDayPattern.Trim();
                    monthDayPattern = monthDayPattern.Trim(',', '.');

                    _dateTimeFormatInfo.MonthDayPattern = monthDayPattern;
                }

                var timeDateFormat = DateFormat.GetTimeFormat(_context);
                if (timeDateFormat is SimpleDateFormat timeDateFormatter)
                {
                    var shortTimePattern = timeDateFormatter.ToLocalizedPattern();
                    // Java's "a" am/pm marker is written "tt" in .NET, so "h:mm a" becomes "h:mm
                    // tt".
                    shortTimePattern = shortTimePattern.Replace("a", "tt");

                    _dateTimeFormatInfo.ShortTimePattern = shortTimePattern;
                }
            }

            return _dateTimeFormatInfo;
        }
    }
}
