/*
 * Registers InterpreterCallStateScreenManager as the IAppCallStateScreenManager implementation. No
 * lifetime is given, so Autofac's default applies and each resolve creates a new instance.
 */
using Autofac;

using TORRINOR.Mobile.Android.Screens.Base;
using TORRINOR.Mobile.Android.Screens.Client;

namespace TORRINOR.Mobile.Android.IoCModules
{
    /// <summary>
    /// Module with managers
    /// </summary>
    public class AppCallStateModule : Module
    {
        /// <inheritdoc />
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<InterpreterCallStateScreenManager>().As<IAppCallStateScreenManager>();
        }
    }
}
