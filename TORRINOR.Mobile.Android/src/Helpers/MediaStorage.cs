/*
 * Saves images as PNG files in the photos directory, removes them, and reports each change through
 * ImageChanged with the file path and bitmap, or null for a removal. SaveImage downloads a URL
 * through FFImageLoading, while SaveNativeImageObject writes a Bitmap the caller already has; both
 * go through SaveBmpFile and raise the event only when a file was written. File names default to a
 * random GUID. ResizedSquaredImage crops a file's central square and scales it down to a given
 * size.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using FFImageLoading;
using TORRINOR.Mobile.Infrastructure.Common.Log;

namespace TORRINOR.Mobile.Android.Helpers
{
    public class MediaStorage : IMediaService
    {
        public event Action<string, Bitmap> ImageChanged;

        private const int ImageLoadingRetryCount = 3;
        private const int ImageLoadingRetryMilliDelay = 1000;

        private readonly IDirectoryProvider _directoryProvider;

        public MediaStorage(IDirectoryProvider directoryProvider)
        {
            _directoryProvider = directoryProvider;
        }

        /// <summary>
        /// Returns the saved path, or null when the download or the write fails.
        /// </summary>
        public async Task<string> SaveImage(string url, string fileName = null)
        {
            fileName = fileName ?? GetRandomImageFileName();
            string filePath = await LoadAndSaveImage(url, fileName);
            return filePath;
        }

        public string SaveNativeImageObject(object imageObject, string fileName = null)
        {
            // Anything that is not a Bitmap becomes null, so SaveBmpFile returns null and no event
            // is raised.
            var bitmap = imageObject as Bitmap;
            fileName = fileName ?? GetRandomImageFileName();
            string filePath = Path.Combine(_directoryProvider.PhotosDirectory, fileName);
            filePath = SaveBmpFile(bitmap, filePath);
            if (filePath != null)
            {
                ImageChanged?.Invoke(filePath, bitmap);
            }
            return filePath;
        }

        public void RemoveImage(string fileName)
        {
            string filePath = Path.Combine(_directoryProvider.PhotosDirectory, fileName);
            // The event is raised with a null bitmap right after the delete.
            File.Delete(filePath);
            ImageChanged?.Invoke(filePath, null);
        }

        public object ResizedSquaredImage(string imageFilePath, float size)
        {
            // A size of zero or less returns null without reading the file.
            if (size > 0)
            {
                Bitmap bitmap = CropCentralSquare(BitmapFactory.DecodeFile(imageFilePath));
                // For a 300 by 300 crop and size 200.5 the result is 200 by 200, since the cast
                // truncates; a crop 200 or narrower is returned unscaled, and a null bitmap from
                // an unreadable file falls through to return null.
                if (bitmap?.Width > size)
                {
                    Bitmap scaledBitmap = Bitmap.CreateScaledBitmap(bitmap, (int)size, (int)size, true);
                    // The crop is recycled and disposed once the scaled copy exists, so only the
                    // scaled bitmap stays alive.
                    bitmap.Recycle();
                    bitmap.TryDispose();
                    return scaledBitmap;
                }
                return bitmap;
            }
            else
            {
                return null;
            }
        }

        private string GetRandomImageFileName()
        {
            // Format D gives the hyphenated GUID, such as
            // 0f8fad5b-d9cb-469f-a165-70867728950e.png.
            return Guid.NewGuid().ToString("D") + ".png";
        }

        public string SaveBmpFile(Bitmap bmp, string filePath)
        {
            if (bmp == null)
            {
                return null;
            }

            try
            {
                // FileMode.Create overwrites an existing file with the same name.
                using (var fileStream = new FileStream(filePath, FileMode.Create))
                {
                    // PNG is lossless, so the quality value of 100 does not affect the output.
                    bmp.Compress(Bitmap.CompressFormat.Png, 100, fileStream);
                }
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                // Null tells callers nothing was written and no ImageChanged event should be
                // raised.
                return null;
            }
            return filePath;
        }

        private async Task<string> LoadAndSaveImage(string url, string fileName)
        {
            global::Android.Graphics.Drawables.BitmapDrawable image = null;
            try
            {
                // Up to three retries, one second apart; errors are logged and image stays null on
                // failure.
                image = await ImageService.Instance.LoadUrl(url)
                    .FadeAnimation(true)
                    .Retry(ImageLoadingRetryCount, ImageLoadingRetryMilliDelay)
                    .Error(LogHelper.Error)
                    .AsBitmapDrawableAsync();
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }

            string filePath = Path.Combine(_directoryProvider.PhotosDirectory, fileName);
            // A failed download gives a null bitmap, which SaveBmpFile turns into a null path.
            filePath = SaveBmpFile(image?.Bitmap, filePath);
            if (filePath != null)
            {
                ImageChanged?.Invoke(filePath, image.Bitmap);
            }

            // The drawable is disposed after the file is written and the event is raised.
            image?.TryDispose();

            return filePath;
        }

        private Bitmap CropCentralSquare(Bitmap srcBmp)
        {
            if (srcBmp == null)
            {
                return null;
            }
            Bitmap dstBmp = null;
            // For 400 by 300 the crop starts at x 50 and is 300 by 300; for 300 by 400 it starts
            // at y 50 and is 300 by 300.
            if (srcBmp.Width >= srcBmp.Height)
            {
                dstBmp = Bitmap.CreateBitmap(
                   srcBmp,
                   (srcBmp.Width - srcBmp.Height) / 2,
                   0,
                   srcBmp.Height,
                   srcBmp.Height
                );
            }
            else
            {
                dstBmp = Bitmap.CreateBitmap(
                   srcBmp,
                   0,
                   (srcBmp.Height - srcBmp.Width) / 2,
                   srcBmp.Width,
                   srcBmp.Width
                );
            }

            // CreateBitmap may return the source itself when the crop covers the whole image, as
            // for a square source, so the source is recycled only when a separate bitmap was made.
            if (!srcBmp.Equals(dstBmp))
            {
                srcBmp.Recycle();
                srcBmp.TryDispose();
            }
            return dstBmp;
        }
    }
}
