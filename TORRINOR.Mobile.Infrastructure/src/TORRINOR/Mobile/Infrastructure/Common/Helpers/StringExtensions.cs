/*
 * String helpers for turning identifiers into readable text.
 */
using System.Text.RegularExpressions;
using System.Threading;

namespace TORRINOR.Mobile.Infrastructure.Common.Helpers
{
    public static class StringExtensions
    {
        /// <summary>
        /// Three zero-width split points: before a capital that starts a capitalized word after
        /// another capital ("HTMLParser" to "HTML Parser"), before a capital after a non-capital
        /// ("fooBar" to "foo Bar"), and between a letter and a non-letter ("Item2" to "Item 2").
        /// </summary>
        private static readonly Regex SplitByCapitalLettersRegex = new Regex(@"
            (?<=[A-Z])(?=[A-Z][a-z]) |
            (?<=[^A-Z])(?=[A-Z]) |
            (?<=[A-Za-z])(?=[^A-Za-z])", RegexOptions.IgnorePatternWhitespace);

        public static string SplitByCapitalLetters(this string from)
        {
            return SplitByCapitalLettersRegex.Replace(from, " ");
        }

        public static string ToTitleCase(this string s)
        {
            // Depends on the current thread's culture.
            return Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(s);
        }

        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }
    }
}
