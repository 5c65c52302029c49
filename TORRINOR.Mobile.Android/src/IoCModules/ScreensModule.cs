/*
 * Registers the process view manager, view model manager and screen manager as single instances,
 * each reachable by its concrete type and, where given, by an interface. ResolveAllSingleInstances
 * resolves all three through IoCHelper so they exist before first use.
 */
using Autofac;

using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.ProcessManager;
using TORRINOR.Mobile.Android.Screens.Client;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;

namespace TORRINOR.Mobile.Android.IoCModules
{
    /// <summary>
    /// Module with managers
    /// </summary>
    public class ScreensModule : Module
    {
        /// <inheritdoc />
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<ProcessViewManager>().AsSelf().As<IProcessViewManager>().SingleInstance();

            builder.RegisterType<ViewModelManager>().AsSelf().As<IModelManager>().SingleInstance();

            // A factory lambda lets SetMain<InterpreterHomeScreen> run on the new ScreenManager
            // before any consumer receives it. Because it is SingleInstance, every later resolve
            // gets that same configured object.
            builder.Register(c =>
            {
                var screenManager = new ScreenManager();
                screenManager.SetMain<InterpreterHomeScreen>();
                return screenManager;
            }).As<ScreenManager>().SingleInstance();
        }

        /// <summary>
        /// Resolve all services
        /// </summary>
        public static void ResolveAllSingleInstances()
        {
            IoCHelper.Resolve<IModelManager>();
            IoCHelper.Resolve<IProcessViewManager>();
            IoCHelper.Resolve<ScreenManager>();
        }
    }
}
