// Stand-in for Xamarin.Essentials.FileSystem: the app's folders live under one data folder on this
// machine, TORRINOR_DATA or the system temp folder.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string Root => Environment.GetEnvironmentVariable("TORRINOR_DATA") ?? Path.Combine(Path.GetTempPath(), "torrinor");
        public static string AppDataDirectory => Folder("files");
        public static string CacheDirectory => Folder("cache");

        static string Folder(string name) => Directory.CreateDirectory(Path.Combine(Root, name)).FullName;
    }
}
