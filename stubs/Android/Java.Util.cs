// Stand-in for Java.Util.Regex, Java.Text and Android.Icu.Text: Pattern matches with .NET regular
// expressions; date patterns and decimal separators are the current culture's.
using System;
using System.Text.RegularExpressions;

namespace Java.Util.Regex
{
    public sealed class Pattern : Java.Lang.Object
    {
        readonly System.Text.RegularExpressions.Regex regex;

        /// <summary>
        /// Patterns are parsed by .NET rules, not Java's, so the same pattern can compile or match
        /// differently than on Android.
        /// </summary>
        Pattern(string pattern) { regex = new System.Text.RegularExpressions.Regex(pattern); }

        public static Pattern Compile(string regex) => new Pattern(regex);

        public Matcher Matcher(string input) => new Matcher(regex, input);
    }

    public sealed class Matcher : Java.Lang.Object
    {
        readonly System.Text.RegularExpressions.Regex regex;
        readonly string input;

        /// <summary>
        /// A null input reads as empty here; Java's matcher throws NullPointerException.
        /// </summary>
        internal Matcher(System.Text.RegularExpressions.Regex regex, string input) { this.regex = regex; this.input = input ?? ""; }

        /// <summary>True when the whole input matches, as Java's matches().</summary>
        public bool Matches()
        {
            // Only a whole-input match that the left-to-right scan finds counts: "a|ab" on "ab"
            // gives false here, but true in Java, which backtracks.
            var match = regex.Match(input);
            while (match.Success && match.Length != input.Length)
                match = match.NextMatch();
            return match.Success && match.Index == 0;
        }
    }
}

namespace Java.Text
{
    public abstract class DateFormat : Java.Lang.Object
    {
    }

    public class DecimalFormatSymbols : Java.Lang.Object
    {
        public static DecimalFormatSymbols Instance => new DecimalFormatSymbols();

        public char DecimalSeparator => System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
    }

    public class SimpleDateFormat : DateFormat
    {
        readonly string pattern;

        public SimpleDateFormat(string pattern) { this.pattern = pattern; }

        public string ToLocalizedPattern() => pattern;
    }
}

namespace Android.Icu.Text
{
    public class DecimalFormatSymbols : Java.Lang.Object
    {
        public static DecimalFormatSymbols Instance => new DecimalFormatSymbols();

        public string DecimalSeparatorString => System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
    }
}
