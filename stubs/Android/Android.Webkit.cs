// Stand-in for Android.Webkit: URL and MIME type helpers.
using System;
using System.IO;

namespace Android.Webkit
{
    public static class URLUtil
    {
        public static bool IsNetworkUrl(string url) => url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
    }

    public class MimeTypeMap : Java.Lang.Object
    {
        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        public static string GetFileExtensionFromUrl(string url) => Path.GetExtension(url ?? "").TrimStart('.').ToLowerInvariant();

        /// <summary>
        /// Only these four extensions are known. Android's table maps many more.
        /// </summary>
        public string GetMimeTypeFromExtension(string extension) => extension switch
        {
            "jpg" or "jpeg" => "image/jpeg",
            "png" => "image/png",
            "pdf" => "application/pdf",
            "txt" => "text/plain",
            _ => null,
        };
    }
}
