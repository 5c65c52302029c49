/*
 * Signs out, tries a wrong password and then an empty one on the sign-in screen, and checks the
 * text of each dialog that appears.
 */
using Android.App;
using Android.Widget;
using TORRINOR.Mobile.Android.Screens;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Phone;
using Xunit;

namespace TORRINOR.Tests
{
    /// <summary>
    /// xUnit runs tests that share this collection one at a time, so they never drive the app at
    /// the same moment.
    /// </summary>
    [Collection("phone")]
    public class StartTests
    {
        readonly PhoneApp _app;

        public StartTests(PhoneApp app) => _app = app;

        [Fact]
        public void AWrongPasswordShowsTheServersErrorAndAnEmptyFieldTheAppsOwn()
        {
            // Blocks until sign-out finishes so the test starts from the sign-in screen whatever
            // earlier tests left.
            IoCHelper.Resolve<IUserService>().SignOut().GetAwaiter().GetResult();
            PhoneApp.Until(() => AndroidHost.Current is SignInScreen);
            AndroidHost.Type(Screen.Get<EditText>("et_email"), "anna@example.com");
            AndroidHost.Type(Screen.Get<EditText>("et_password"), "wrong");
            AndroidHost.Tap(Screen.Get<Button>("btn_sign_in_with_email"));
            PhoneApp.Until(() => Screen.Dialog != null);
            // Captured now because this dialog is dismissed before the assertions run.
            var serverError = Screen.Describe();
            AndroidHost.Tap(Screen.Get<Button>("OK"));

            AndroidHost.Type(Screen.Get<EditText>("et_password"), "");
            AndroidHost.Tap(Screen.Get<Button>("btn_sign_in_with_email"));
            PhoneApp.Until(() => Screen.Dialog != null);

            Assert.Contains("password", serverError, System.StringComparison.OrdinalIgnoreCase);
            Assert.Contains("required", Screen.Describe(), System.StringComparison.OrdinalIgnoreCase);
            AndroidHost.Tap(Screen.Get<Button>("OK"));
        }
    }
}
