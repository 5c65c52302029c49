/*
 * Performs one-time process startup: it sets global application settings, adds a server
 * certificate check, builds the Autofac container, applies branding and starts the notification
 * service. InitialSetup serializes callers on a lock. It sets the initialized flag only after
 * every step returns, so an exception leaves the flag false and a later call runs the whole
 * sequence again. Order matters here. ApplicationSettings is set before the container is built.
 * Branding and the notification service resolve their dependencies through IoCHelper, so they must
 * run after IoCHelper.Setup.
 */
using Android.Content;

using Autofac;
using TORRINOR.Mobile.Android.Helpers;
using TORRINOR.Mobile.Android.IoCModules;
using TORRINOR.Mobile.Android.Services.Interfaces;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using ApplicationType = TORRINOR.Mobile.Common.Enums.ApplicationType;
using DataModule = TORRINOR.Mobile.UIController.IoCModules.DataModule;
using LoggingModule = TORRINOR.Mobile.UIController.IoCModules.LoggingModule;
using ServicesModule = TORRINOR.Mobile.UIController.IoCModules.ServicesModule;
using ManagersModule = TORRINOR.Mobile.UIController.IoCModules.ManagersModule;
using ControllersModule = TORRINOR.Mobile.UIController.IoCModules.ControllersModule;
using ViewModelsModule = TORRINOR.Mobile.UIController.IoCModules.ViewModelsModule;

namespace TORRINOR.Mobile.Android
{
	/// <summary>
	/// Only call InitialSetup from OnCreate in a custom Application class.
	/// </summary>
	public static class Initialization
	{
		static readonly object _locker = new object();

		/// <summary>
		/// This flag is read and written only while the lock is held.
		/// </summary>
		static bool _isInitialized;

		/// <summary>
		/// Runs the whole launch setup at most once per process; later calls return at once.
		/// applicationType picks the edition to build, the app's own when null.
		/// </summary>
		public static void InitialSetup(Context context, ApplicationType? applicationType = null)
		{
			lock (_locker)
			{
				if (_isInitialized)
				{
					return;
				}

				Init(context, applicationType ?? GetApplicationType());
				InitializeOneSignal();
				_isInitialized = true;
			}
		}

		private static void InitializeOneSignal()
		{
			IFirebaseNotificationService notificationService =  IoCHelper.Resolve<IFirebaseNotificationService>();
			notificationService.Initialize();
		}


		/// <summary>
		/// Always returns Interpreter, so a caller passing null gets that edition.
		/// </summary>
		static ApplicationType GetApplicationType()
		{
			return ApplicationType.Interpreter;
		}

		/// <summary>
		/// The environment is fixed to Production; no other value is chosen here.
		/// </summary>
		static EnvironmentType GetEnvironmentType()
		{
			return EnvironmentType.Production;
		}

		static void Init(Context context, ApplicationType applicationType)
		{
			var environmentType = GetEnvironmentType();

			ApplicationSettings.Init(DeviceType.Android, applicationType, environmentType);

			// Accepts a server certificate only when the platform reported no SSL policy errors.
			// The guard in InitialSetup keeps this handler from being added twice within one
			// process.
			System.Net.ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;

			var iocSetup = new DroidIoCSetup(context, applicationType);
			IoCHelper.Setup(iocSetup);

			// SkinId comes from the resolved app info service. Branding therefore needs the
			// container to already hold IAppInfoService, MediaStorage and IAppearanceManager.
			Helpers.Branding.Init(
				context,
				IoCHelper.Resolve<IAppInfoService>().Instance.SkinId,
				IoCHelper.Resolve<MediaStorage>(),
				IoCHelper.Resolve<IAppearanceManager>()
				);
		}

		/// <summary>
		/// Adds Android registrations to the shared IoCSetup base, pairing platform modules from
		/// Android.IoCModules with the UIController modules aliased at the top.
		/// </summary>
		private class DroidIoCSetup : IoCSetup
		{
			private readonly Context _context;
			private readonly ApplicationType _applicationType;

			public DroidIoCSetup(Context context, ApplicationType applicationType)
			{
				_context = context;
				_applicationType = applicationType;
			}

			/// <summary>
			/// The base registrations run first. Edition-dependent modules receive
			/// _applicationType, and platform modules that need Android APIs receive _context.
			/// </summary>
			protected override void RegisterDependecies(ContainerBuilder builder)
			{
				base.RegisterDependecies(builder);

				builder.RegisterModule(new InteropModule(_context));
				builder.RegisterModule(new DataModule(_applicationType));
				builder.RegisterModule<LoggingModule>();
				builder.RegisterModule<Android.IoCModules.ScreensModule>();
				builder.RegisterModule(new Android.IoCModules.ServicesModule(_context));
				builder.RegisterModule(new ServicesModule(_applicationType));
				builder.RegisterModule<Android.IoCModules.ManagersModule>();
				builder.RegisterModule(new ManagersModule(_applicationType));
				builder.RegisterModule<AppCallStateModule>();
				builder.RegisterModule<ViewModelsModule>();
				builder.RegisterModule(new ControllersModule(_applicationType));
			}

			/// <summary>
			/// Eagerly creates the single-instance services, one module at a time. SettingsManager
			/// is initialized with the context after the interop module and before the data module.
			/// AppCallStateModule and ViewModelsModule are registered but are not pre-resolved
			/// here.
			/// </summary>
			public override void LoadAllSingleInstances()
			{
				Android.IoCModules.InteropModule.ResolveAllSingleInstances();
				Platform.SettingsManager.Init(_context);
				DataModule.ResolveAllSingleInstances();
				LoggingModule.ResolveAllSingleInstances();
				Android.IoCModules.ScreensModule.ResolveAllSingleInstances();
				Android.IoCModules.ServicesModule.ResolveAllSingleInstances();
				ServicesModule.ResolveAllSingleInstances();
				Android.IoCModules.ManagersModule.ResolveAllSingleInstances();
				ManagersModule.ResolveAllSingleInstances();
				ControllersModule.ResolveAllSingleInstances();
			}
		}
	}
}
