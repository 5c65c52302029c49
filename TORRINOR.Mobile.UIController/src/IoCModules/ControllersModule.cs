/*
 * Registers the connection controller in the Autofac container as one shared instance, and offers
 * a static helper that resolves it so that instance is built ahead of first use.
 */
namespace TORRINOR.Mobile.UIController.IoCModules
{
    using Autofac;

    using TORRINOR.Mobile.Common.Enums;
    using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
    using TORRINOR.Mobile.Infrastructure.Common.IoC;
    using TORRINOR.Mobile.UIController.Controllers;

    public class ControllersModule : Module
    {
        private readonly ApplicationType _applicationType;

        public ControllersModule(ApplicationType applicationType)
        {
            this._applicationType = applicationType;
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<ConnectionController>().As<IConnectionController>().SingleInstance();
        }

        /// <summary>
        /// Resolves each interface registered as SingleInstance in Load and discards the result, so
        /// only the side effect of building the shared instance counts.
        /// </summary>
        public static void ResolveAllSingleInstances()
        {
            IoCHelper.Resolve<IConnectionController>();
        }
    }
}
