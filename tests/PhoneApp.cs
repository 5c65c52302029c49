using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Widget;
using TORRINOR.Mobile.Android.Screens;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using TORRINOR.Phone;
using TORRINOR.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TORRINOR.Tests
{
    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<PhoneApp>
    {
    }

    /// <summary>
    /// One stand-in server and one app per test run, as on a phone: the app starts once, is pointed
    /// at the server through its developer settings, and tests sign in and out as a user would.
    /// </summary>
    public sealed class PhoneApp : IDisposable
    {
        public const string Password = "Interp123!";

        public BackendServer Server { get; }

        public PhoneApp()
        {
            // The seed puts today's calls an hour or so from now: the run keeps local time at noon,
            // so that they stay on today's date at any hour.
            var hoursToNoon = 12 - DateTime.UtcNow.Hour;
            Environment.SetEnvironmentVariable("TZ", hoursToNoon >= 0 ? $"Etc/GMT-{hoursToNoon}" : $"Etc/GMT+{-hoursToNoon}");
            TimeZoneInfo.ClearCachedData();
            Environment.SetEnvironmentVariable("TORRINOR_DATA", Path.Combine(Path.GetTempPath(), "torrinor-tests-" + Guid.NewGuid().ToString("N")));
            Server = BackendServer.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("TORRINOR_PUSH_URL", Server.BaseUrl);
            AndroidHost.Start(typeof(TORRINOR.Mobile.Android.TorrinorApp).Assembly);
            Until(() => AndroidHost.Current is SignInScreen);
            for (var i = 0; i < 7; i++)
                AndroidHost.Tap(Screen.Get<ImageView>("ic_logo"));
            AndroidHost.Type(Screen.Get<EditText>("edit_server"), Server.BaseUrl);
            AndroidHost.Tap(Screen.Get<Button>("OK"));
        }

        /// <summary>Signs the user in through the sign-in screen (signing out whoever is signed in) and waits for Home.</summary>
        public void SignIn(string email, string password = Password)
        {
            // A test may end with a dialog open or a screen above Home: the user closes them first.
            IoCHelper.Resolve<IDialogStorage>().DropAll<IDialogModel>();
            AndroidHost.Run(() =>
            {
                foreach (var dialog in AndroidHost.Dialogs)
                    dialog.Dismiss();
                foreach (var screen in AndroidHost.Activities.SkipWhile(a => !(a is InterpreterHomeScreen)).Skip(1).Where(a => !(a is SignInScreen)).Reverse())
                    screen.Finish();
            });
            var users = IoCHelper.Resolve<IUserService>();
            if (users.IsAuthenticated && users.CurrentUser.Email == email && AndroidHost.Current is InterpreterHomeScreen)
                return;
            if (users.IsAuthenticated)
                users.SignOut().GetAwaiter().GetResult();
            Until(() => AndroidHost.Current is SignInScreen);
            AndroidHost.Type(Screen.Get<EditText>("et_email"), email);
            AndroidHost.Type(Screen.Get<EditText>("et_password"), password);
            AndroidHost.Tap(Screen.Get<Button>("btn_sign_in_with_email"));
            Until(() => AndroidHost.Current is InterpreterHomeScreen);
        }

        /// <summary>Waits until the condition holds on the UI thread, or fails with the screen's text.</summary>
        public static void Until(Func<bool> condition, int seconds = 15)
        {
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(50))
                if (AndroidHost.Run(condition))
                    return;
            Assert.Fail("Timed out. The screen shows:\n" + Screen.Describe());
        }

        /// <summary>Waits until a view with this id or text is on the screen and returns it.</summary>
        public static T Shown<T>(string key, int seconds = 15) where T : Android.Views.View
        {
            Until(() => Screen.Find(key) is T, seconds);
            return Screen.Get<T>(key);
        }

        public void Dispose() => Server.Dispose();
    }
}
