// Stand-in for FFImageLoading (the image loading library): an image is downloaded with the configured HttpClient
// (or read from its file), retried as asked, decoded by BitmapFactory and set on the view; a failure goes to the
// Error action and faults the task. A compiled resource loads as a blank bitmap; caches do nothing.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using FFImageLoading.Config;
using FFImageLoading.Drawables;
using FFImageLoading.Work;

namespace FFImageLoading
{
    public interface IImageService
    {
        Configuration Config { get; }
        void Initialize(Configuration configuration);
        void InvalidateMemoryCache();
        Task InvalidateDiskCacheAsync();
        TaskParameter LoadUrl(string url);
        TaskParameter LoadFile(string filepath);
        TaskParameter LoadCompiledResource(string resourceName);
    }

    public sealed class ImageService : IImageService
    {
        public static IImageService Instance { get; } = new ImageService();

        public Configuration Config { get; private set; } = new Configuration();

        public void Initialize(Configuration configuration) => Config = configuration;
        public void InvalidateMemoryCache() { }
        public Task InvalidateDiskCacheAsync() => Task.CompletedTask;
        public TaskParameter LoadUrl(string url) => new TaskParameter(() => Config.HttpClient.GetByteArrayAsync(url));
        public TaskParameter LoadFile(string filepath) => new TaskParameter(() => System.IO.File.ReadAllBytesAsync(filepath));
        public TaskParameter LoadCompiledResource(string resourceName) => new TaskParameter(() => Task.FromResult(Bitmap.BlankPng));
    }

    public static class JavaObjectExtensions
    {
        public static void TryDispose(this Java.Lang.Object obj) => obj?.Dispose();
    }

    public static class TaskParameterExtensions
    {
        public static async Task IntoAsync(this TaskParameter parameters, ImageView imageView) => imageView.SetImageDrawable(await parameters.LoadAsync());

        public static Task<SelfDisposingBitmapDrawable> AsBitmapDrawableAsync(this TaskParameter parameters) => parameters.LoadAsync();
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }

    /// <summary>What to load and how: the source, its retries and the Error action; the other settings change nothing here.</summary>
    public class TaskParameter
    {
        readonly Func<Task<byte[]>> source;
        int retries, retryDelay;
        Action<Exception> error;

        internal TaskParameter(Func<Task<byte[]>> source) { this.source = source; }

        public TaskParameter WithCache(FFImageLoading.Cache.CacheType cacheType) => this;
        public TaskParameter FadeAnimation(bool enabled) => this;
        public TaskParameter Retry(int retryCount, int millisecondDelay) { (retries, retryDelay) = (retryCount, millisecondDelay); return this; }
        public TaskParameter Error(Action<Exception> action) { error = action; return this; }
        public TaskParameter DownSample(int width, int height) => this;
        public TaskParameter Transform(ITransformation transformation) => this;
        public TaskParameter Transform(IEnumerable<ITransformation> transformations) => this;

        /// <summary>Reads the source and decodes it, trying again as many times as Retry asks; the last failure goes to the Error action and is thrown.</summary>
        internal async Task<SelfDisposingBitmapDrawable> LoadAsync()
        {
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    var bytes = await source();
                    return new SelfDisposingBitmapDrawable(BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length) ?? throw new InvalidOperationException("The image could not be decoded."));
                }
                catch (Exception) when (attempt < retries)
                {
                    await Task.Delay(retryDelay);
                }
                catch (Exception e)
                {
                    error?.Invoke(e);
                    throw;
                }
            }
        }
    }
}

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : FFImageLoading.Work.ITransformation
    {
        public CircleTransformation() { }
        public CircleTransformation(double borderSize, string borderHexColor) { }
    }
}

namespace FFImageLoading.Drawables
{
    public class SelfDisposingBitmapDrawable : BitmapDrawable
    {
        public SelfDisposingBitmapDrawable(Bitmap bitmap) : base(bitmap) { }
    }
}

namespace FFImageLoading.Config
{
    public class Configuration
    {
        public HttpClient HttpClient { get; set; } = new HttpClient();
        public string DiskCachePath { get; set; }
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        All,
        None,
    }
}
