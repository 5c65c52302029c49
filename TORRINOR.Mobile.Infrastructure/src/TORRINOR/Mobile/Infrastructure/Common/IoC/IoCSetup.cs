/*
 * Builds the Autofac container used by IoCHelper.Setup. Subclasses override RegisterDependecies
 * and call the base to keep DiModule. They can also override LoadAllSingleInstances, which runs
 * after the container is installed.
 */
using Autofac;
using TORRINOR.Mobile.Infrastructure.Common.IoC.Modules;

namespace TORRINOR.Mobile.Infrastructure.Common.IoC
{
    public class IoCSetup
    {
        public IContainer SetupContainer()
        {
            var builder = new ContainerBuilder();
            RegisterDependecies(builder);
            return builder.Build();
        }

        public virtual void LoadAllSingleInstances()
        {}

        protected virtual void RegisterDependecies(ContainerBuilder builder)
        {
            builder.RegisterModule<DiModule>();
        }
    }
}
