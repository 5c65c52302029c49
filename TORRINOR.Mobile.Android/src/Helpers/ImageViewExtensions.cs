/*
 * Extension methods that load images into an AppCompatImageView through the shared FFImageLoading
 * service, plus one that releases the view's bitmap. The public LoadFromUrl and LoadFromFile
 * methods ignore null or empty sources and hand a TaskParameter to one of two private Load
 * overloads. One overload adds a retry policy, error logging and an optional circle crop; the
 * other uses the caller's error callback and transformations without retrying. Exceptions from
 * loading are logged, not thrown.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using FFImageLoading;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using System;
using System.Threading.Tasks;
using FFImageLoading.Drawables;
using TORRINOR.Mobile.Infrastructure.Common.Log;

namespace TORRINOR.Mobile.Android.Helpers
{
    public static class ImageViewExtensions
    {
        public static void ClearBackground(this AppCompatImageView imageView)
        {
            if (imageView != null)
            {
                if (imageView.Background is BitmapDrawable bitmap)
                {
                    // The bitmap is recycled and the background cleared only if it was not already
                    // recycled; an already recycled bitmap stays set as the background.
                    if (!bitmap.Bitmap.IsRecycled)
                    {
                        bitmap.Bitmap.Recycle();
                        imageView.Background = null;
                    }
                }

                // The foreground image is cleared on every call, whatever the background held.
                imageView.SetImageBitmap(null);
            }
        }

        public static async Task LoadFromUrl(this AppCompatImageView imageView, string url, bool circular)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            await imageView.Load(ImageService.Instance.LoadUrl(url), circular);
        }

        public static async Task LoadFromUrl(this AppCompatImageView imageView, string url, Action<Exception> loadingFailed, params ITransformation[] transformations)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            await imageView.Load(ImageService.Instance.LoadUrl(url), loadingFailed, transformations);
        }

        public static async Task LoadFromFile(this AppCompatImageView imageView, string path, bool circular)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            // Files skip the cache, so a replaced file at the same path is not served stale.
            await imageView.Load(ImageService.Instance.LoadFile(path).WithCache(FFImageLoading.Cache.CacheType.None), circular);
        }

        /// <summary>
        /// No retry is added here; failures go only to loadingFailed when it is given, and thrown
        /// exceptions are logged below.
        /// </summary>
        private static async Task Load(this AppCompatImageView imageView, TaskParameter task, Action<Exception> loadingFailed, params ITransformation[] transformations)
        {
            try
            {
                task
                    .FadeAnimation(true);

                if (loadingFailed != null)
                {
                    task.Error(loadingFailed);
                }

                // A params array is never null when called with a list, but an explicit null
                // argument would skip the transform step.
                if (transformations != null)
                {
                    task.Transform(transformations);
                }

                // Awaits until the image is placed in the view or the load fails.
                await task.IntoAsync(imageView);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }

        private static async Task Load(this AppCompatImageView imageView, TaskParameter task, bool circular)
        {
            try
            {
                // Each failed attempt is retried up to three times, one second apart, with errors
                // sent to the log.
                task
                    .FadeAnimation(true)
                    .Retry(3, 1000)
                    .Error(LogHelper.Error);

                if (circular)
                {
                    // A circle crop with no border; only the bool overloads offer it.
                    task.Transform(new CircleTransformation());
                }

                await task.IntoAsync(imageView);
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
            }
        }
    }
}
