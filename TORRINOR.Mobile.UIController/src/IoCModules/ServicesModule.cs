/*
 * Registers the app's services in an Autofac container, and through a separate static call creates
 * them ahead of first use. The edition passed to the constructor is the only state the module
 * keeps. Load reads it to add either the interpreter set (call flow, interpreter, account, note
 * and expense services) or the client set (call flow and redial services). Every registration is
 * SingleInstance, so each registration yields one object for the container's lifetime.
 * ResolveAllSingleInstances goes through IoCHelper rather than the builder, so it must run only
 * after the container built from Load exists.
 */
using Autofac;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Domain.Api;
using TORRINOR.Mobile.Domain.Api.Interfaces;
using TORRINOR.Mobile.Domain.Services;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Dialogs;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;

namespace TORRINOR.Mobile.UIController.IoCModules
{
    /// <summary>
    /// Registers application services as singletons, plus edition-specific call and account
    /// services.
    /// </summary>
    public class ServicesModule : Module
    {
        /// <summary>
        /// Set once by the constructor and read only in Load, where it picks between the two
        /// edition-specific blocks; any value other than Interpreter gets the client services.
        /// </summary>
        private readonly ApplicationType _applicationType;

        public ServicesModule(ApplicationType applicationType)
        {
            _applicationType = applicationType;
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Autofac uses the last registration when an interface is registered more than once,
            // so registering any of these interfaces again in a module loaded later would replace
            // the instance resolved here.
            builder.RegisterType<DialogService>()
                .As<IDialogService>()
                .SingleInstance();

            // Capacity passed to the process storage when it is created.
            const int processStorageCapacity = 20000;
            // A lambda is used because the capacity is a plain int the container cannot supply by
            // itself; the context argument is ignored, and SingleInstance means the lambda runs
            // once, on first resolve.
            builder.Register(_ => new ProcessStorage(processStorageCapacity))
                .As<IProcessStorage>()
                .SingleInstance();

            builder.RegisterType<ProcessService>()
                .As<IProcessService>()
                .SingleInstance();
            builder.RegisterType<ApiModelProcessor>()
                .As<IApiModelProcessor>()
                .SingleInstance();
            builder.RegisterType<AppInfoService>()
                .As<IAppInfoService>()
                .SingleInstance();
            // ValidationHelper.CheckOrShowError resolves this interface to test IsAuthenticated,
            // so without this registration that check would fail when it tries to resolve the
            // service.
            builder.RegisterType<UserService>()
                .As<IUserService>()
                .SingleInstance();
            // Property injection with circular dependencies allowed lets this service and a
            // service that depends on it be wired despite the cycle; such properties are set after
            // construction, so do not use them in the constructor.
            builder.RegisterType<BrandingService>()
                .As<IBrandingService>()
                .SingleInstance()
                .PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);
            builder.RegisterType<CallService>()
                .As<ICallService>()
                .SingleInstance();
            builder.RegisterType<CompatibilityService>()
               .As<ICompatibilityService>()
               .SingleInstance();
            builder.RegisterType<HeartbeatService>()
                .As<IHeartbeatService>()
                .SingleInstance();
            builder.RegisterType<LogService>()
                .As<ILogService>()
                .SingleInstance();
            builder.RegisterType<PushNotificationService>()
                .As<IPushNotificationService>()
                .SingleInstance();
            builder.RegisterType<AppointmentService>()
                .As<IAppointmentService>()
                .SingleInstance();
            builder.RegisterType<UpdatesService>()
                .As<IUpdatesService>()
                .SingleInstance();
            builder.RegisterType<SheduledCallService>()
                .As<ISheduledCallService>()
                .SingleInstance();

            builder.RegisterType<RestService>()
                .As<IRestService>()
                .SingleInstance();

            builder.RegisterType<DictionaryService>()
                .As<IDictionaryService>()
                .SingleInstance();

            builder.RegisterType<UserServiceAuthController>()
                .As<IUserServiceAuthController>()
                .SingleInstance();
            builder.RegisterType<QuickDialService>()
                .As<IQuickDialService>()
                .SingleInstance();

            builder.RegisterType<ChatSignalRService>()
                .As<IChatSignalRService>()
                .SingleInstance();

            builder.RegisterType<MembershipService>()
                .As<IMembershipService>()
                .SingleInstance();

            builder.RegisterType<ImageStoreInfoService>()
                .As<IImageStoreInfoService>()
                .SingleInstance();

            builder.RegisterType<CompanySettingsService>()
                .As<ICompanySettingsService>()
                .SingleInstance();

            builder.RegisterType<ChatService>()
                .As<IChatService>()
                .SingleInstance();

            builder.RegisterType<PhoneNumberService>()
                .As<IPhoneNumberService>()
                .SingleInstance();

            builder.RegisterType<CustomFormService>()
                .As<ICustomFormService>()
                .SingleInstance();

            builder.RegisterType<AnalyticsService>()
                .As<IAnalyticsService>()
                .SingleInstance();

            // Unlike the others, this service is not listed in ResolveAllSingleInstances, so it is
            // created on first resolve rather than at start-up.
            builder.RegisterType<ThirdPartyCallingService>()
                .As<IThirdPartyCallingService>()
                .SingleInstance();

            // Each edition registers its own call service under ICallFlowService, so exactly one
            // implementation exists for that interface.
            if (_applicationType == ApplicationType.Interpreter)
            {
                // Two As clauses on one SingleInstance registration make IInterpreterCallService
                // and ICallFlowService resolve to the same object, so state kept in it is shared
                // by callers of either interface.
                builder.RegisterType<InterpreterCallService>()
                    .As<IInterpreterCallService>()
                    .As<ICallFlowService>()
                    .SingleInstance();
                // These four are interpreter-only and are resolved with TryResolve at start-up.
                builder.RegisterType<InterpreterService>()
                    .As<IInterpreterService>()
                    .SingleInstance();
                builder.RegisterType<AccountService>()
                    .As<IAccountService>()
                    .SingleInstance();
                builder.RegisterType<NoteService>()
                    .As<INoteService>()
                    .SingleInstance();
                builder.RegisterType<ExpenseService>()
                    .As<IExpenseService>()
                    .SingleInstance();
            }
            else
            {
                // The client edition's call service and the redial service exist only here.
                builder.RegisterType<ClientCallService>()
                    .As<IClientCallService>()
                    .As<ICallFlowService>()
                    .SingleInstance();

                // At start-up this is reached only through TryResolve, which finds no registration
                // in the interpreter edition and creates nothing there.
                builder.RegisterType<RedialService>()
                    .As<IRedialService>()
                    .SingleInstance();
            }
        }

        /// <summary>
        /// Forces creation of every singleton at start-up; the order matters only where a
        /// constructor depends on side effects of an earlier resolve.
        /// </summary>
        public static void ResolveAllSingleInstances()
        {
            // Each Resolve creates the instance if needed, together with its constructor
            // dependencies; a service already built as a dependency of an earlier line is returned
            // as is, so a later line may create nothing new.
            IoCHelper.Resolve<IDialogService>();
            IoCHelper.Resolve<IProcessStorage>();
            IoCHelper.Resolve<IProcessService>();
            IoCHelper.Resolve<IApiModelProcessor>();
            IoCHelper.Resolve<IAppInfoService>();
            // BrandingService is created before UserService; its autowired properties are filled
            // after construction, which the AllowCircularDependencies option permits even if the
            // graph leads back to it.
            IoCHelper.Resolve<IBrandingService>();
            IoCHelper.Resolve<IUserService>();
            IoCHelper.Resolve<IDictionaryService>();
            IoCHelper.Resolve<ICallService>();
            IoCHelper.Resolve<ICompatibilityService>();
            IoCHelper.Resolve<IHeartbeatService>();
            IoCHelper.Resolve<ILogService>();
            IoCHelper.Resolve<IPushNotificationService>();
            IoCHelper.Resolve<IAppointmentService>();
            IoCHelper.Resolve<IUpdatesService>();
            IoCHelper.Resolve<ISheduledCallService>();
            IoCHelper.Resolve<IChatSignalRService>();
            IoCHelper.Resolve<IMembershipService>();
            IoCHelper.Resolve<IImageStoreInfoService>();
            IoCHelper.Resolve<ICompanySettingsService>();
            // Resolves whichever edition's call service was registered.
            IoCHelper.Resolve<ICallFlowService>();
            IoCHelper.Resolve<IRestService>();
            IoCHelper.Resolve<IUserServiceAuthController>();
            IoCHelper.Resolve<IQuickDialService>();
            IoCHelper.Resolve<IChatService>();
            IoCHelper.Resolve<IPhoneNumberService>();
            IoCHelper.Resolve<ICustomFormService>();
            // This is the last resolve that must succeed; an exception from any constructor above
            // propagates out of this method and stops the remaining lines from running.
            IoCHelper.Resolve<IAnalyticsService>();

            // TryResolve because each of these is registered in one edition only; a plain Resolve
            // would throw in the other.
            IoCHelper.TryResolve<IInterpreterService>(out _);
            // The out value is discarded because the call is made only to force creation; a false
            // result in the client edition is ignored.
            IoCHelper.TryResolve<IAccountService>(out _);
            IoCHelper.TryResolve<INoteService>(out _);
            IoCHelper.TryResolve<IExpenseService>(out _);
            // This is the only client-only service in the list, so here TryResolve returns false
            // in the interpreter edition, the reverse of the four calls above.
            IoCHelper.TryResolve<IRedialService>(out _);
        }
    }
}
