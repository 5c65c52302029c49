/*
 * Registers the log database context as a singleton whose first resolution also sets up logging.
 * The factory initializes the log database, wraps it in a SQLite log target, removes obsolete logs
 * and hands the target to LogHelper.
 */
using Autofac;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.Log;

namespace TORRINOR.Mobile.UIController.IoCModules
{
    public class LoggingModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.Register(c =>
            {
                var logDbContext = new LogDbContext(c.Resolve<IDirectoryProvider>());
                logDbContext.Init();

                var logTarget = new SqliteLogTarget(logDbContext);
                logTarget.RemoveObsoleteLogs();
                LogHelper.Init(logTarget);

                // LogHelper.Init has just run, so this entry goes to the new target.
                LogHelper.Info("Logger initialized");

                return logDbContext;

            }).As<LogDbContext>().SingleInstance();

        }

        /// <summary>
        /// Resolving the context runs the setup above, so logging through this target starts here
        /// at the latest.
        /// </summary>
        public static void ResolveAllSingleInstances()
        {
            IoCHelper.Resolve<LogDbContext>();
        }
    }
}
