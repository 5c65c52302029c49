/*
 * Gets a photo file path through the Plugin.Media API. On a physical device the rear camera takes
 * the photo into the directory from the IoC-resolved IDirectoryProvider; on any other device type
 * the user picks an existing photo instead. Both paths ask for medium size at quality 92 and
 * return the file's path, or null when no file comes back. On iOS a newly shot photo is rewritten
 * at the same path from the plugin's rotated stream. A missing capability raises one of the two
 * exceptions in this namespace instead of returning null.
 */
using System.IO;
using System.Threading.Tasks;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.Infrastructure.Common.Photo
{
	public static class PhotoGrab
	{
		public const int CompressionQuality = 92;
        public const string DefaulFileName = "tmp.png";

        public static async Task<string> ShootOrPickPhoto(bool allowCropping = true)
        {
            // Non-physical devices such as emulators go straight to the gallery picker, without
            // checking for a camera.
            return DeviceInfo.DeviceType == DeviceType.Physical ? await Shoot(allowCropping) : await Pick();
        }

        public static async Task<string> Shoot(bool allowCropping)
        {
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                throw new NoCameraAvailableException("No camera avaialble.");
            }
            IDirectoryProvider directoryProvider = IoCHelper.Resolve<IDirectoryProvider>();
            string directory = directoryProvider.PhotosDirectoryName;
            // Every shot asks for the same file name, DefaulFileName, in the photos directory.
            // SaveToAlbum is false, so no copy is requested for the device album.
            MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions 
                                                                    {
                                                                        Directory = directory, 
                                                                        Name = DefaulFileName, 
                                                                        PhotoSize = PhotoSize.Medium, 
                                                                        CompressionQuality = CompressionQuality, 
                                                                        SaveToAlbum = false, 
                                                                        DefaultCamera = CameraDevice.Rear,
                                                                        AllowCropping = allowCropping
                                                                    });
            string filePath = file?.Path;
            if (!string.IsNullOrEmpty(filePath))
            {
                // On iOS the stored file is replaced by the stream from
                // GetStreamWithImageRotatedForExternalStorage, which writes the image with its
                // rotation applied.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    Stream stream = file?.GetStreamWithImageRotatedForExternalStorage();
                    // The media file is disposed before File.Create opens the same path again for
                    // writing. File.Create truncates the existing file.
                    file?.Dispose();
                    FileStream fileStream = File.Create(filePath);
                    if (stream != null && fileStream != null)
                    {
                        // The whole rotated image is buffered in one array sized by the stream's
                        // length, then written to the file and flushed.
                        byte[] buf = new byte[stream.Length];
                        stream.Read(buf, 0, buf.Length);
                        await fileStream.WriteAsync(buf, 0, buf.Length);
                        await fileStream.FlushAsync();
                        stream.Dispose();
                    }

                    fileStream?.Dispose();
                }
            }

            // For a non-iOS shot, the plugin's file is returned as it is, and the MediaFile is not
            // disposed here.
            return filePath;
		}

		public static async Task<string> Pick()
		{
			if (!CrossMedia.Current.IsPickPhotoSupported)
			{
				throw new NoPhotoSelectionSupported("No photo selection supported.");
			}

			MediaFile file = await CrossMedia.Current.PickPhotoAsync(
				new PickMediaOptions { PhotoSize = PhotoSize.Medium, CompressionQuality = CompressionQuality });
			string filePath = file?.Path;
			// Only the path is kept. Disposing the MediaFile does not delete the file on disk, so
			// the returned path stays usable.
			file?.Dispose();
			return filePath;
		}
	}
}
