/*
 * Registers the application database context and its repositories as single instances in the
 * Autofac container. The interpreter-info repository is registered only when the module is built
 * for the Interpreter application type. The database context is created and initialized inside a
 * factory delegate, so that work happens when the context is first resolved rather than at
 * registration. ResolveAllSingleInstances can then be called on the built container to create
 * every registered singleton up front.
 */
using Autofac;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Domain.DataAccess;
using TORRINOR.Mobile.Domain.DataAccess.Repositories;
using TORRINOR.Mobile.Domain.DataAccess.Repositories.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Interfaces;

namespace TORRINOR.Mobile.UIController.IoCModules
{
    public class DataModule : Module
    {
        /// <summary>
        /// Fixed at construction; decides during Load whether the interpreter-only repository is
        /// registered.
        /// </summary>
        private readonly ApplicationType _applicationType;

        public DataModule(ApplicationType applicationType)
        {
            _applicationType = applicationType;
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Init runs inside the delegate, so any component that receives IDbContext gets an
            // initialized context. SingleInstance means this happens once per container.
            builder.Register(c =>
            {
                var dbContext = new DbContext(c.Resolve<IDirectoryProvider>());
                dbContext.Init();
                return dbContext;

            }).As<IDbContext>().SingleInstance();

            builder.RegisterType<ScheduledCallDataRepository>()
                .As<IScheduledCallDataRepository>()
                .SingleInstance();

            // For other application types IInterpreterInfoRepository is absent, so resolving it
            // directly would throw; see the TryResolve below.
            if (_applicationType == ApplicationType.Interpreter)
            {
                builder.RegisterType<InterpreterInfoRepository>()
                .As<IInterpreterInfoRepository>()
                .SingleInstance();
            }

            builder.RegisterType<QuickDialInfoRepository>()
                .As<IQuickDialInfoRepository>()
                .SingleInstance();

            builder.RegisterType<LanguagePolicyRepository>()
                .As<ILanguagePolicyRepository>()
                .SingleInstance();

            builder.RegisterType<ServiceTypePolicyRepository>()
                .As<IServiceTypePolicyRepository>()
                .SingleInstance();

            builder.RegisterType<LanguageRepository>()
                .As<ILanguageRepository>()
                .SingleInstance();

            builder.RegisterType<ServiceTypeRepository>()
                .As<IServiceTypeRepository>()
                .SingleInstance();

            builder.RegisterType<MembershipRepository>()
                .As<IMembershipRepository>()
                .SingleInstance();

            builder.RegisterType<ImageStoreInfoRepository>()
                .As<IImageStoreInfoRepository>()
                .SingleInstance();

            builder.RegisterType<CompanySettingsRepository>()
                .As<ICompanySettingsRepository>()
                .SingleInstance();

            builder.RegisterType<ExpenseCategoryRepository>()
                .As<IExpenseCategoryRepository>()
                .SingleInstance();

            builder.RegisterType<AppointmentRepository>()
                .As<IAppointmentRepository>()
                .SingleInstance();
        }

        /// <summary>
        /// Forces each singleton to be created now, moving database initialization and repository
        /// construction to this call instead of first use. It needs a container built with this
        /// module.
        /// </summary>
        public static void ResolveAllSingleInstances()
        {
            IoCHelper.Resolve<IDbContext>();
            IoCHelper.Resolve<IScheduledCallDataRepository>();
            // TryResolve discards the result and tolerates the registration missing for
            // non-Interpreter builds.
            IoCHelper.TryResolve<IInterpreterInfoRepository>(out _);
            IoCHelper.Resolve<IQuickDialInfoRepository>();
            IoCHelper.Resolve<ILanguagePolicyRepository>();
            IoCHelper.Resolve<IServiceTypePolicyRepository>();
            IoCHelper.Resolve<ILanguageRepository>();
            IoCHelper.Resolve<IServiceTypeRepository>();
            IoCHelper.Resolve<IMembershipRepository>();
            IoCHelper.Resolve<IImageStoreInfoRepository>();
            IoCHelper.Resolve<ICompanySettingsRepository>();
            IoCHelper.Resolve<IExpenseCategoryRepository>();
            IoCHelper.Resolve<IAppointmentRepository>();
        }
    }
}
