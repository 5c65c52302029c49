// Stand-in for FFImageLoading (the image loading library): an image loads as a blank bitmap (there
// is no screen to show it on) and is set on the view; configuration and caches do nothing.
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
        public TaskParameter LoadUrl(string url) => new TaskParameter();
        public TaskParameter LoadFile(string filepath) => new TaskParameter();
        public TaskParameter LoadCompiledResource(string resourceName) => new TaskParameter();
    }

    public static class JavaObjectExtensions
    {
        public static void TryDispose(this Java.Lang.Object obj) => obj?.Dispose();
    }

    public static class TaskParameterExtensions
    {
        public static Task IntoAsync(this TaskParameter parameters, ImageView imageView)
        {
            imageView.SetImageDrawable(new SelfDisposingBitmapDrawable(Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888)));
            return Task.CompletedTask;
        }

        public static Task<SelfDisposingBitmapDrawable> AsBitmapDrawableAsync(this TaskParameter parameters) =>
            Task.FromResult(new SelfDisposingBitmapDrawable(Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888)));
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }

    /// <summary>What to load and how; the settings are kept, none changes the blank result.</summary>
    public class TaskParameter
    {
        public TaskParameter WithCache(FFImageLoading.Cache.CacheType cacheType) => this;
        public TaskParameter FadeAnimation(bool enabled) => this;
        public TaskParameter Retry(int retryCount, int millisecondDelay) => this;
        public TaskParameter Error(Action<Exception> action) => this;
        public TaskParameter DownSample(int width, int height) => this;
        public TaskParameter Transform(ITransformation transformation) => this;
        public TaskParameter Transform(IEnumerable<ITransformation> transformations) => this;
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
