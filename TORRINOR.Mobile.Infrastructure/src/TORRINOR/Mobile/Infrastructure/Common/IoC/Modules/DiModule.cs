/*
 * Autofac module mapping IResolver to Resolver, which yields a new Resolver per resolution under
 * Autofac's default lifetime.
 */
using Autofac;

namespace TORRINOR.Mobile.Infrastructure.Common.IoC.Modules
{
    public class DiModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder
                .RegisterType<Resolver>()
                .As<IResolver>();
        }
    }
}
