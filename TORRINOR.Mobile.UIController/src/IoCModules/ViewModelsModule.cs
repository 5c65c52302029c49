/*
 * Registers every public type in this assembly whose name ends in "ViewModel" under its own
 * concrete type.
 */
using Autofac;
using System.Globalization;
using System.Reflection;

namespace TORRINOR.Mobile.UIController.IoCModules
{
    public class ViewModelsModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            var typesAssembly = Assembly.GetExecutingAssembly();

            // EndsWith with ignoreCase false is case-sensitive. With no lifetime given, Autofac
            // creates a new instance on each resolve.
            builder
                .RegisterAssemblyTypes(typesAssembly)
                .PublicOnly()
                .Where(t => t.Name.EndsWith("ViewModel", false, CultureInfo.InvariantCulture))
                .AsSelf();
        }
    }
}
