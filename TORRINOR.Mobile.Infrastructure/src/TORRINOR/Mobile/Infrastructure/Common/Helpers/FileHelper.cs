/*
 * File helpers that quietly do nothing for missing paths: FileToBase64 returns null, and
 * DeleteFile returns without deleting.
 */
using System.IO;

namespace TORRINOR.Mobile.Infrastructure.Common.Helpers
{
    public static class FileHelper
    {
        public static string FileToBase64(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            // The whole file is read into memory before encoding.
            var recordBytes = File.ReadAllBytes(path);
            var recordBase64 = System.Convert.ToBase64String(recordBytes);
            return recordBase64;
        }

        public static void DeleteFile(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }
            File.Delete(path);
        }
    }
}
