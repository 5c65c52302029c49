// Stand-in for Android.Net: Uri parses with System.Uri.
using System;
using System.Linq;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        readonly System.Uri parsed;

        Uri(string text)
        {
            this.text = text;
            System.Uri.TryCreate(text, UriKind.Absolute, out parsed);
        }

        public static Uri Parse(string uriString) => new Uri(uriString);
        /// <summary>
        /// A null string encodes to empty here, whereas Android's Uri.encode returns null.
        /// </summary>
        public static string Encode(string s) => System.Uri.EscapeDataString(s ?? "");

        public string Scheme => parsed?.Scheme ?? text.Split(':').FirstOrDefault();
        public string Host => parsed?.Host;
        public string Path => parsed == null ? text : System.Uri.UnescapeDataString(parsed.AbsolutePath);
        public string LastPathSegment => parsed?.Segments.LastOrDefault()?.Trim('/');

        public override string ToString() => text;
    }
}
