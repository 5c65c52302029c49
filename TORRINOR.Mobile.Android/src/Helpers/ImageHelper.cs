/*
 * Sets up the shared FFImageLoading service and offers older helpers that load images as
 * drawables. ConfigureImageService puts the signed-in user's bearer token on the image HTTP client
 * and clears cached images: the memory cache on every call, the disk cache only once per process
 * unless forced. The loaders build a TaskParameter from a URL, file or compiled resource and pass
 * it to GetBitmap or GetCircularBitmap. Those methods downsample, fade in, retry three times one
 * second apart, log errors and return null instead of throwing. ApplyBitmap and
 * ApplyCircularBitmap use the view's Enabled flag as a busy marker while a load runs.
 */
using Android.Graphics.Drawables;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Drawables;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using System;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using TORRINOR.Mobile.Infrastructure.Common.Log;

namespace TORRINOR.Mobile.Android.Helpers
{
    // ReSharper disable once InconsistentNaming
    public static class ImageHelper
    {
        /// <summary>
        /// Header name sent with each image request; it must match the name used by both Remove and
        /// Add below.
        /// </summary>
        private const string Authorization = "authorization";
        private const string Bearer = "Bearer";
        /// <summary>
        /// Static, so after the first call the disk cache is skipped for the rest of the process
        /// unless forceInvalidate is passed.
        /// </summary>
        private static bool _cacheInvalidated;

        public static async Task ConfigureImageService(bool forceInvalidate = false)
        {
            IImageService imageService = ImageService.Instance;

            // The null-conditional chain leaves headers unchanged when the service has no config
            // or HTTP client yet.
            HttpRequestHeaders requestHeaders = imageService.Config?.HttpClient?.DefaultRequestHeaders;

            var user = IoCHelper.Resolve<IUserService>().CurrentUser;
            if (requestHeaders != null && user != null)
            {
                // Removing first keeps exactly one authorization header when this runs again after
                // the token changes.
                requestHeaders.Remove(Authorization);
                // For example, a token abc123 produces the header value "Bearer abc123".
                requestHeaders.Add(Authorization, $"{Bearer} {user.AuthorizationToken}");
            }

            try
            {
                // The memory cache is cleared on every call, unlike the disk cache below; a
                // failure is only logged so the disk step still runs.
                imageService.InvalidateMemoryCache();
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }

            if (!_cacheInvalidated || forceInvalidate)
            {
                try
                {
                    await imageService.InvalidateDiskCacheAsync();
                }
                catch (Exception e)
                {
                    LogHelper.Error(e);
                }
                finally
                {
                    // Set in finally, so a failed disk invalidation counts as done and is not
                    // repeated unless forceInvalidate is true.
                    _cacheInvalidated = true;
                }
            }
        }

        [Obsolete("Use ImageViewExtensions instead")]
        public static async Task<SelfDisposingBitmapDrawable> LoadCircularFromUrl(string url, int width, int height, float circleBorderWidth = -1f, string circleBorderColor = null)
        {
            // The URL request is cached by the service as usual and is shaped by
            // GetCircularBitmap.
            TaskParameter task = ImageService.Instance.LoadUrl(url);
            SelfDisposingBitmapDrawable result = await GetCircularBitmap(task, width, height, circleBorderWidth, circleBorderColor);
            return result;
        }

        [Obsolete("Use ImageViewExtensions instead")]
        public static async Task<SelfDisposingBitmapDrawable> LoadFromUrl(string url, int width, int height)
        {
            TaskParameter task = ImageService.Instance.LoadUrl(url);
            SelfDisposingBitmapDrawable result = await GetBitmap(task, width, height);
            return result;
        }

        [Obsolete("Use ImageViewExtensions instead")]
        public static async Task<SelfDisposingBitmapDrawable> LoadFromFile(string filePath, int width, int height)
        {
            // Local files bypass the cache, so a file that was overwritten at the same path is
            // read again.
            TaskParameter task = ImageService.Instance.LoadFile(filePath).WithCache(FFImageLoading.Cache.CacheType.None);
            SelfDisposingBitmapDrawable result = await GetBitmap(task, width, height);
            return result;
        }

        [Obsolete("Use ImageViewExtensions instead")]
        public static async Task<SelfDisposingBitmapDrawable> LoadCircularFromFile(string filePath, int width, int height, float circleBorderWidth = -1f)
        {
            TaskParameter task = ImageService.Instance.LoadFile(filePath).WithCache(FFImageLoading.Cache.CacheType.None);
            SelfDisposingBitmapDrawable result = await GetCircularBitmap(task, width, height, circleBorderWidth);
            return result;
        }

        [Obsolete("Use ImageViewExtensions instead")]
        public static async Task<SelfDisposingBitmapDrawable> LoadCircularFromResource(string resourceName, int width, int height, float circleBorderWidth = -1f)
        {
            // Loads an image bundled with the app by resource name, then crops it to a circle like
            // the URL and file variants.
            TaskParameter task = ImageService.Instance.LoadCompiledResource(resourceName);
            SelfDisposingBitmapDrawable result = await GetCircularBitmap(task, width, height, circleBorderWidth);
            return result;
        }

        [Obsolete("Use ImageViewExtensions instead")]
        public static async Task<SelfDisposingBitmapDrawable> LoadFromFile(string path)
        {
            // Stays null when loading throws, so callers get null instead of an exception.
            SelfDisposingBitmapDrawable image = null;
            try
            {
                // Unlike GetBitmap, this overload does no downsampling, so the drawable keeps the
                // file's full size.
                image = await ImageService.Instance.LoadFile(path)
                    .WithCache(FFImageLoading.Cache.CacheType.None)
                    .FadeAnimation(true)
                    .Retry(3, 1000)
                    .Error(LogHelper.Error)
                    .AsBitmapDrawableAsync();
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }

            return image;
        }

        [Obsolete("Use ImageViewExtensions instead")]
        public static async Task<SelfDisposingBitmapDrawable> GetCircularBitmap(TaskParameter task, int width, int height, 
            float circleBorderWidth, string circleBorderColor = null)
        {
            SelfDisposingBitmapDrawable image = null;
            try
            {
                // Only a positive width draws a border, so the default of -1 gives a plain circle;
                // without a colour the border is "#ffffff".
                CircleTransformation circle = circleBorderWidth > 0f
                    ? new CircleTransformation(circleBorderWidth, circleBorderColor ?? "#ffffff")
                    : new CircleTransformation();

                // DownSample shrinks the decoded image toward width by height before the circle
                // transform, keeping memory use tied to the target size.
                image = await task
                    .DownSample(width, height)
                    .FadeAnimation(true)
                    .Transform(circle)
                    .Retry(3, 1000)
                    .Error(LogHelper.Error)
                    .AsBitmapDrawableAsync();
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }

            return image;
        }

        [Obsolete("Use ImageViewExtensions instead")]
        public static async Task<SelfDisposingBitmapDrawable> GetBitmap(TaskParameter task, int width, int height)
        {
            SelfDisposingBitmapDrawable image = null;
            try
            {
                image = await task
                    .DownSample(width, height)
                    .FadeAnimation(true)
                    .Retry(3, 1000)
                    .Error(LogHelper.Error)
                    .AsBitmapDrawableAsync();
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }

            return image;
        }

        [Obsolete("Use ImageViewExtensions instead")]
        public static async Task<bool> ApplyCircularBitmap(ImageView targetView, string url, bool toBackground = false, 
            float circleBorderWidth = -1f, string circleBorderColor = null)
        {
            // A disabled view is treated as busy with an earlier load, so a second call returns
            // false without starting another request.
            if (!targetView.Enabled || url == null)
            {
                return false;
            }

            // Disabling marks the view busy until the load finishes.
            targetView.Enabled = false;

            // The view's current Width and Height become the downsample size.
            var image = await LoadCircularFromUrl(url, targetView.Width, targetView.Height, circleBorderWidth, circleBorderColor);

            if (image != null)
            {
                if (toBackground)
                {
                    targetView.Background = image;
                }
                else
                {
                    targetView.SetImageDrawable(image);
                }
            }

            // Re-enabled whether or not the load succeeded, so a later call can try again.
            targetView.Enabled = true;

            // True only when a drawable was actually set on the view.
            return image != null;
        }

        [Obsolete("Use ImageViewExtensions instead")]
        public static async Task<bool> ApplyBitmap(ImageView targetView, string url, bool toBackground = false)
        {
            if (!targetView.Enabled || url == null)
            {
                return false;
            }

            targetView.Enabled = false;

            // Same flow as ApplyCircularBitmap but without the circle transform.
            var image = await LoadFromUrl(url, targetView.Width, targetView.Height);

            if (image != null)
            {
                if (toBackground)
                {
                    targetView.Background = image;
                }
                else
                {
                    targetView.SetImageDrawable(image);
                }
            }

            targetView.Enabled = true;

            return image != null;
        }
    }
}
