/*
 * Registers the dialog, incoming-call, culture and Firebase notification services as single
 * instances, capturing an Android Context for the types that need one. The dialog queue,
 * controller and view manager are registered separately, so each resolves to its own singleton.
 * ResolveAllSingleInstances resolves most of them through IoCHelper to create them up front.
 * IFirebaseNotificationService is not among them, so it is created only on first request.
 */
using Android.Content;

using Autofac;

using TORRINOR.Mobile.Android.Dialogs;
using TORRINOR.Mobile.Android.Services;
using TORRINOR.Mobile.Android.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;

namespace TORRINOR.Mobile.Android.IoCModules
{
    /// <summary>
    /// Module with services which require Xamarin.Android as dependency 
    /// </summary>
    public class ServicesModule : Module
    {
        private readonly Context _context;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServicesModule" /> class.
        /// </summary>
        public ServicesModule(Context context)
        {
            _context = context;
        }

        /// <inheritdoc />
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<DialogQueue>().As<IDialogStorage>().SingleInstance();

            builder.RegisterType<DialogController>().AsSelf().SingleInstance();

            // Exposed both as itself and as IDialogViewManager, so either lookup returns the same
            // shared instance.
            builder.RegisterType<DialogViewManager>()
                .AsSelf()
                .As<IDialogViewManager>()
                .SingleInstance();

            // These lambdas hand the captured Context to the constructors. CultureIntoProvider is
            // also resolvable by its concrete type, sharing one instance with
            // ICultureInfoProvider.
            builder.Register<IIncomingCallNotifier>(_ => new IncomingCallNotifier(_context)).SingleInstance();
            builder.Register(_ => new CultureIntoProvider(_context)).AsSelf().As<ICultureInfoProvider>().SingleInstance();

            builder.RegisterType<FirebaseNotificationService>().As<IFirebaseNotificationService>().SingleInstance();
        }

        /// <summary>
        /// Resolve all services
        /// </summary>
        public static void ResolveAllSingleInstances()
        {
            IoCHelper.Resolve<IDialogStorage>();
            IoCHelper.Resolve<DialogController>();
            IoCHelper.Resolve<IDialogViewManager>();
            IoCHelper.Resolve<IIncomingCallNotifier>();
            IoCHelper.Resolve<ICultureInfoProvider>();
        }
    }
}
