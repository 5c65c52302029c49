/*
 * Drives the sign-in screen. Email sign-in validates the entered credentials, asks the user
 * service for candidate servers and lets the user pick one in a selection dialog. Google and
 * Microsoft sign-in pick a server the same way, but skip the dialog when one or fewer servers are
 * configured. Every server step runs inside StartUIBlockingProcessIfNeeded, keyed by the calling
 * method's full name. A separate tap counter opens the developer settings dialog after a fast
 * enough run of taps.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Constants;
using TORRINOR.Mobile.Domain.Models.Account;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Helpers;
using TORRINOR.Mobile.UIController.Models.Base;
using TORRINOR.Mobile.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.UIController.Models
{
	public class SignInViewModel : NorlaroViewModelBase
	{
		/// <summary>
		/// The tap count that must be exceeded, and the largest gap in seconds between two taps
		/// that still belong to one run.
		/// </summary>
		const int TryingDevSettingsCountLimit = 6;
		const int TryingDevSettingsSecondsLimitBetween = 2;

		readonly IAppInfoService _appInfoService;
		readonly IUserService _userService;

		int _tryingDevSettingsCounter;
		/// <summary>
		/// Starts at construction time, so taps made soon after the view model is created already
		/// count toward a run.
		/// </summary>
		DateTime _lastTryingDevSetting = DateTime.Now;

		public IAppearanceManager AppearanceManager { get; }

		[Required(ErrorMessage = "Email is required.")]
		public string Email { get; private set; }

		[Required(ErrorMessage = "Password is required.")]
		public string Password { get; private set; }

		public bool IsAuthenticated => _userService.IsAuthenticated;

		public bool IsAuthenticating => _userService.IsAuthenticating;

		public SignInViewModel(
			IAppInfoService appInfoService,
			IValidationContainer validationContainer,
			IUserService userService,
			IDialogStorage dialogs,
			IProcessStorage processStorage,
			IAppearanceManager appearanceManager,
			IUserServiceAuthController userServiceAuthController)
			: base(validationContainer, dialogs, userService, processStorage, userServiceAuthController)
		{
			_appInfoService = appInfoService;
			_userService = userService;
			AppearanceManager = appearanceManager;

			ValidationContainer.Clear();
		}

		/// <summary>
		/// Called once per tap. A tap within two seconds of the previous one raises the counter; a
		/// slower tap resets it to zero. Example: after a pause, tap 1 resets the counter to 0 and
		/// taps 2 to 8 raise it to 7. Since 7 exceeds 6, the eighth tap shows the dialog, resets
		/// the counter and returns true.
		/// </summary>
		public bool TryOpenDeveloperSetting()
		{
			var now = DateTime.Now;
			// Read before it is overwritten, so the gap is measured against the prior tap and not
			// this one.
			var lastTryingDevSetting = _lastTryingDevSetting;
			_lastTryingDevSetting = now;

			if ((now - lastTryingDevSetting).TotalSeconds <= TryingDevSettingsSecondsLimitBetween)
			{
				_tryingDevSettingsCounter++;

				if (_tryingDevSettingsCounter > TryingDevSettingsCountLimit)
				{
					_tryingDevSettingsCounter = 0;
					DeveloperSettingDialogModel.GetOrCreate().Show();

					return true;
				}
			}
			else
			{
				_tryingDevSettingsCounter = 0;
			}

			return false;
		}

		public async Task SignInWithEmail(string email, string password)
		{
			// Stored before Validate runs so that validation sees the values just entered. On
			// failure nothing is sent to the server.
			Email = email;
			Password = password;

			if (!Validate())
			{
				return;
			}

			var callerMethodFullName = Infrastructure.Common.Helpers.RuntimeInfoHelper.CallerMethodFullName(this, nameof(SignInWithEmail));

			await StartUIBlockingProcessIfNeeded(
				callerMethodFullName,
				async () =>
				{
					// Clears earlier validation messages before the server call.
					ValidationContainer.Clear();

					var signInAttempts = await _userService.SignIn(Email, Password);

					// A null result shows nothing. Otherwise each attempt becomes one dialog
					// option, keyed by its Url and labelled with its Title, and choosing it
					// completes sign-in against that attempt.
					if (signInAttempts != null)
					{
						SelectionDialogModel
							.GetOrCreate("Sign In", "Select a server to sign in", signInAttempts.Select(x => (x.Url, x.Title)).ToArray())
							.Show(signInAttempts.Select(x => (x.Url, new Action(() => { ProcessSignInWithEmail(x); }))).ToArray());
					}
				});
		}

		/// <summary>
		/// async void so it can run straight from the dialog's Action callbacks; callers cannot
		/// await its completion.
		/// </summary>
		async void ProcessSignInWithEmail(SignInAttempt attempt)
		{
			var callerMethodFullName = Infrastructure.Common.Helpers.RuntimeInfoHelper.CallerMethodFullName(this, nameof(ProcessSignInWithEmail));

			await StartUIBlockingProcessIfNeeded(
				callerMethodFullName,
				async () =>
				{
					await _userService.ProcessSignIn(attempt);
				});
		}

		public async Task SignInWithGoogle()
		{
			ValidationContainer.Clear();

			var serversConfig = _appInfoService.GetServersToWorkWith();

			// With several servers, the user chooses one and the dialog action starts sign-in
			// without awaiting it. Otherwise this method awaits sign-in on the first entry's Url.
			if (serversConfig.Count > 1)
			{
				SelectionDialogModel.GetOrCreate("Sign In", "Select a server to sign in", serversConfig.Select(x => (x.Url, x.Title)).ToArray())
					.Show(serversConfig.Select(x => (x.Url, new Action(() => { ProcessSignInWithGoogle(x.Url); }))).ToArray());
			}
			else
			{
				await ProcessSignInWithGoogle(serversConfig.FirstOrDefault().Url);
			}
		}

		async Task ProcessSignInWithGoogle(string url)
		{
			var callerMethodFullName = Infrastructure.Common.Helpers.RuntimeInfoHelper.CallerMethodFullName(this, nameof(ProcessSignInWithGoogle));

			await StartUIBlockingProcessIfNeeded(
				callerMethodFullName,
				async () =>
				{
					await _userService.SignInWithGoogle(url);

					// Runs after the service call returns, with showUnauthenticated set to true.
					ValidationHelper.CheckOrShowError(showUnauthenticated: true);
				});
		}

		public async Task SignInWithMicrosoft()
		{
			ValidationContainer.Clear();

			var serversConfig = _appInfoService.GetServersToWorkWith();

			// Same server choice as Google sign-in, but the chosen Url goes to Microsoft sign-in.
			if (serversConfig.Count > 1)
			{
				SelectionDialogModel.GetOrCreate("Sign In", "Select a server to sign in", serversConfig.Select(x => (x.Url, x.Title)).ToArray())
					.Show(serversConfig.Select(x => (x.Url, new Action(() => { ProcessSignInWithMicrosoft(x.Url); }))).ToArray());
			}
			else
			{
				await ProcessSignInWithMicrosoft(serversConfig.FirstOrDefault().Url);
			}
		}

		async Task ProcessSignInWithMicrosoft(string url)
		{
			var callerMethodFullName = Infrastructure.Common.Helpers.RuntimeInfoHelper.CallerMethodFullName(this, nameof(ProcessSignInWithMicrosoft));

			await StartUIBlockingProcessIfNeeded(
				callerMethodFullName,
				async () =>
				{
					await _userService.SignInWithMicrosoft(url);

					ValidationHelper.CheckOrShowError(showUnauthenticated: true);
				});
		}
	}
}
