/*
 * Registers the app's managers and controllers as Autofac singletons. The call-state manager
 * depends on the application type: an interpreter build gets InterpreterCallStateManager and any
 * other build gets ClientCallStateManager. Either one is also exposed as IAppCallStateManager, so
 * shared code can use it without knowing which build it runs in. ResolveAllSingleInstances creates
 * these objects eagerly once the container is built.
 */
using TORRINOR.Mobile.Common.Enums;
using Autofac;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Managers;

namespace TORRINOR.Mobile.UIController.IoCModules
{
    public class ManagersModule : Module
    {
        private readonly ApplicationType _applicationType;

        public ManagersModule(ApplicationType applicationType)
        {
            _applicationType = applicationType;
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<CallRatingController>()
                .As<ICallRatingController>()
                .SingleInstance();

            builder.RegisterType<PermissionManager>()
                .As<IPermissionManager>()
                .SingleInstance();

            builder.RegisterType<CompatibilityManager>()
                .As<ICompatibilityManager>()
                .SingleInstance();

            builder.RegisterType<AppearanceManager>()
                .As<IAppearanceManager>()
                .SingleInstance();

            builder.RegisterType<CustomFormManager>()
                .As<ICustomFormManager>()
                .SingleInstance();

            // Exactly one branch runs, so IAppCallStateManager always has a single registration.
            // Because of SingleInstance, the specific interface and IAppCallStateManager resolve
            // to the same object.
            if (_applicationType == ApplicationType.Interpreter)
            {
                builder.RegisterType<InterpreterCallStateManager>()
                    .As<IInterpreterCallStateManager>()
                    .As<IAppCallStateManager>()
                    .SingleInstance();
            }
            else
            {
                builder.RegisterType<ClientCallStateManager>()
                    .As<IClientCallStateManager>()
                    .As<IAppCallStateManager>()
                    .SingleInstance();
            }
        }

        /// <summary>
        /// Creates each manager now rather than on first use; resolving IAppCallStateManager builds
        /// whichever call-state manager this build registered.
        /// </summary>
        public static void ResolveAllSingleInstances()
        {
            IoCHelper.Resolve<ICallRatingController>();
            IoCHelper.Resolve<IPermissionManager>();
            IoCHelper.Resolve<ICompatibilityManager>();
            IoCHelper.Resolve<IAppearanceManager>();
            IoCHelper.Resolve<IAppCallStateManager>();
            IoCHelper.TryResolve<ICustomFormManager>(out _);
        }
    }
}
