/*
 * Registers UserAuthWatcher as a single instance resolved by its own type.
 * ResolveAllSingleInstances resolves it through IoCHelper, so the watcher is created eagerly
 * rather than on its first request.
 */
using Autofac;

using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.IoC;

namespace TORRINOR.Mobile.Android.IoCModules
{
    /// <summary>
    /// Module with managers
    /// </summary>
    public class ManagersModule : Module
    {
        /// <inheritdoc />
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<UserAuthWatcher>().AsSelf().SingleInstance();
        }

        /// <summary>
        /// Resolve all services
        /// </summary>
        public static void ResolveAllSingleInstances()
        {
            IoCHelper.Resolve<UserAuthWatcher>();
        }
    }
}
