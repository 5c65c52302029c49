/*
 * Registers the Android-bound platform services in Autofac, most of them as single instances, and
 * configures FFImageLoading while Load runs. The Context passed to the constructor supplies the
 * data directory and is handed to the permission and market helpers. Directory paths are computed
 * once in Load, so the image disk cache sits under the same data root that IDirectoryProvider
 * reports. ResolveAllSingleInstances resolves the registered services through IoCHelper, so their
 * singletons are created up front instead of on first use.
 */
using Android.Content;

using Autofac;

using FFImageLoading;
using FFImageLoading.Config;

using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.Interop;
using TORRINOR.Mobile.Android.Notifications;
using TORRINOR.Mobile.Domain.Notifications;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interop;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.Validation;

namespace TORRINOR.Mobile.Android.IoCModules
{
    /// <summary>
    /// Module with services which require Xamarin.Android as dependency 
    /// </summary>
    public class InteropModule : Module
    {
        private readonly Context _context;

        /// <summary>
        /// Initializes a new instance of the <see cref="InteropModule" /> class.
        /// </summary>
        public InteropModule(Context context)
        {
            _context = context;
        }

        /// <inheritdoc />
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<ValidationContainer>().As<IValidationContainer>().SingleInstance();

            // Built once during Load and returned unchanged by the lambda registration. Its data
            // root comes from the Context and photos go under the Personal special folder.
            var directoryProvider = new DirectoryProvider
            {
                DataRootDirectory = _context.ApplicationInfo.DataDir,
                PhotosDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                PhotosDirectoryName = "Norlaro"
            };

            builder.Register(_ => directoryProvider).As<IDirectoryProvider>().SingleInstance();

            // Example: a data dir of /data/app-dir gives a disk cache path of
            // /data/app-dir/imagecache/, and the trailing slash comes from the template.
            var config = new Configuration
            {
                DiskCachePath = $"{directoryProvider.DataRootDirectory}/imagecache/"
            };
            // This runs during Load rather than on resolve, so the image cache is configured as
            // soon as the module is loaded into a builder.
            ImageService.Instance.Initialize(config);

            // One instance answers to both IPushNotifier and INorlaroPushNotifier.
            builder.Register(_ => new NorlaroPushNotifier()).As<IPushNotifier>().As<INorlaroPushNotifier>().SingleInstance();

            // Registered AsSelf as well, so MediaStorage and IMediaService resolve to the same
            // shared instance.
            builder.RegisterType<MediaStorage>().AsSelf().As<IMediaService>().SingleInstance();

            builder.RegisterType<DateTimeProvider>().As<IDateTimeProvider>().SingleInstance();

            // The lambdas pass the captured Context straight into the constructors.
            builder.Register<IPermissionProvider>(_ => new PermissionProvider(_context)).SingleInstance();

            builder.Register<IAppsMarket>(_ => new MarketHelper(_context)).SingleInstance();
            builder.RegisterType<ApplicationStateProvider>().As<IApplicationStateProvider>().SingleInstance();
            builder.RegisterType<WebAuthenticatorFixed>().As<IWebAuthenticatorFixed>().SingleInstance();
        }

        /// <summary>
        /// Resolve all services
        /// </summary>
        public static void ResolveAllSingleInstances()
        {
            // Each call creates that singleton now. IPushNotifier is not listed because
            // INorlaroPushNotifier already yields the same instance.
            IoCHelper.Resolve<IValidationContainer>();
            IoCHelper.Resolve<IDirectoryProvider>();
            IoCHelper.Resolve<INorlaroPushNotifier>();
            IoCHelper.Resolve<IMediaService>();
            IoCHelper.Resolve<IDateTimeProvider>();
            IoCHelper.Resolve<IPermissionProvider>();
            IoCHelper.Resolve<IAppsMarket>();
            IoCHelper.Resolve<IApplicationStateProvider>();
            IoCHelper.Resolve<IWebAuthenticatorFixed>();
        }
    }
}
