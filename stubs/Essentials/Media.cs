// Stand-in for Plugin.Media: the phone's camera and photo library. Both hand back a small blank PNG
// written to the folder the caller asks for (or the app's cache folder).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full, Custom, MaxWidthHeight }

    public enum CameraDevice { Rear, Front }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool SaveToAlbum { get; set; }
        public CameraDevice DefaultCamera { get; set; }
        public bool AllowCropping { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) => Path = path;
        public string Path { get; }
        public Stream GetStream() => File.OpenRead(Path);
        public Stream GetStreamWithImageRotatedForExternalStorage() => GetStream();
        public void Dispose() { }
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new DeviceMedia();

        // A 1x1 white PNG.
        static readonly byte[] BlankPhoto = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        class DeviceMedia : IMedia
        {
            /// <summary>
            /// These are fixed true here; the plugin asks the device.
            /// </summary>
            public bool IsCameraAvailable => true;
            public bool IsTakePhotoSupported => true;
            public bool IsPickPhotoSupported => true;

            /// <summary>
            /// Only Directory and Name are used; the size, quality, album, camera and cropping
            /// settings have no effect here, unlike in the plugin.
            /// </summary>
            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) =>
                Task.FromResult(Save(options.Directory, options.Name));

            /// <summary>
            /// The options are ignored, and each call writes a new blank photo instead of showing a
            /// picker.
            /// </summary>
            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(Save(null, null));

            static MediaFile Save(string directory, string name)
            {
                var folder = Path.Combine(Xamarin.Essentials.FileSystem.CacheDirectory, directory ?? "Pictures");
                Directory.CreateDirectory(folder);
                var path = Path.Combine(folder, $"{Guid.NewGuid():N}-{name ?? "photo.png"}");
                File.WriteAllBytes(path, BlankPhoto);
                return new MediaFile(path);
            }
        }
    }
}
