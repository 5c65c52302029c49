// Stand-in for Android.Text, Android.Text.Style and Android.Text.Format: the text-change event
// arguments TextView raises, input types, spannable text (the spans are kept and not drawn) and
// the phone's date and time formats (the current culture's).
using System;
using Android.Runtime;

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(Java.Lang.ICharSequence text, int start, int beforeCount, int afterCount) { Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount; }

        public Java.Lang.ICharSequence Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }

        public IEditable Editable { get; }
    }

    /// <summary>Laid-out text; a text view has none, as nothing is laid out.</summary>
    public abstract class Layout : Java.Lang.Object
    {
        public abstract void Draw(Android.Graphics.Canvas canvas);
    }

    public interface IEditable : Java.Lang.ICharSequence
    {
    }

    sealed class Editable : Java.Lang.String, IEditable
    {
        public Editable(string text) : base(text) { }
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        TextFlagCapSentences = 16384,
        TextFlagAutoComplete = 65536,
        TextFlagMultiLine = 131072,
    }
}

namespace Android.Text
{
    public class SpannableString : Java.Lang.String
    {
        public SpannableString(string text) : base(text) { }

        public int Length() => ToString().Length;
        /// <summary>
        /// The span is not stored, unlike Android, which keeps it on the text;
        /// SpannableStringBuilder.SetSpan likewise does nothing.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
    }

    public class SpannableStringBuilder : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly System.Text.StringBuilder text = new System.Text.StringBuilder();

        public int Length() => text.Length;
        public SpannableStringBuilder Append(string value) { text.Append(value); return this; }
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
        public override string ToString() => text.ToString();
    }

    [Flags]
    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
    }
}

namespace Android.Text.Style
{
    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(Android.Graphics.Color color) { }
    }

    public class UnderlineSpan : Java.Lang.Object
    {
    }
}

namespace Android.Text.Format
{
    using System.Globalization;
    using Java.Text;

    public static class DateFormat
    {
        public static Java.Text.DateFormat GetDateFormat(Android.Content.Context context) => new SimpleDateFormat(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
        public static Java.Text.DateFormat GetLongDateFormat(Android.Content.Context context) => new SimpleDateFormat(CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern);
        /// <summary>
        /// The long pattern is used, unlike Android, whose medium date format is shorter than its
        /// long one.
        /// </summary>
        public static Java.Text.DateFormat GetMediumDateFormat(Android.Content.Context context) => new SimpleDateFormat(CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern);
        public static Java.Text.DateFormat GetTimeFormat(Android.Content.Context context) => new SimpleDateFormat(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
    }
}
