/*
 * xUnit tests that drive the phone app's sign-in, password recovery, developer settings, sign-out
 * and settings screens through AndroidHost and Screen. They check each outcome against the test
 * server's Store, reading it under its Sync lock. Every test shares one PhoneApp and one server,
 * so each test first brings the app to a known point: SignedOut leaves it on an idle sign-in
 * screen, and OpenSettings signs Anna in and opens her settings form. Any server data a test
 * changes is put back within that test, in a finally block or a server-side update, so later tests
 * still find Anna's seeded profile and OAuth user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Autofac;
using TORRINOR.Mobile.Android.Screens;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Mobile.Common.Constants;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Services;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.Infrastructure.DataAccess.Sqlite.Interfaces;
using TORRINOR.Mobile.UIController.Models;
using TORRINOR.Phone;
using TORRINOR.Server;
using Xunit;

namespace TORRINOR.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another and gives them a shared fixture, so
    /// no two tests drive the single app or server at once.
    /// </summary>
    [Collection("phone")]
    public class AccountTests
    {
        /// <summary>
        /// Anna's user id in the server Store. UserById, the token map and SendSignOut are all
        /// keyed by it.
        /// </summary>
        const int Anna = 1;
        const string AnnaEmail = "anna@example.com";
        /// <summary>
        /// The shared fixture. Whatever screen or sign-in state one test leaves behind is what the
        /// next test starts from.
        /// </summary>
        readonly PhoneApp _app;

        public AccountTests(PhoneApp app) => _app = app;

        [Fact]
        public async Task WithTwoServersAcceptingTheUserTheSignInAsksWhichOneAndSignsInThere()
        {
            // Starts from the sign-in screen, so the model's sign-in is not racing an existing
            // session.
            SignedOut();
            // A second server that exists only for this test and is disposed when the test ends.
            using var second = await BackendServer.StartAsync();
            // Lists both servers. Its Instance starts on the first one, so the assertion on
            // servers.Instance below only passes if signing in moved BaseUrl to the chosen server.
            var servers = new TwoServers(_app.Server.BaseUrl, second.BaseUrl);
            // A child scope swaps in the two-server list and a UserService that is single within
            // this scope. The model resolved from the scope uses these, while the global container
            // keeps its own registrations.
            using var scope = IoCHelper.Container.BeginLifetimeScope(b =>
            {
                b.RegisterInstance<IAppInfoService>(servers);
                b.RegisterType<UserService>().As<IUserService>().SingleInstance();
            });
            var users = scope.Resolve<IUserService>();
            var model = scope.Resolve<SignInViewModel>();

            // Runs on the Android host and discards the task, so the test can answer the
            // server-choice dialog while the sign-in is still waiting on it.
            AndroidHost.Run(() => { _ = model.SignInWithEmail(AnnaEmail, PhoneApp.Password); });
            PhoneApp.Until(() => Screen.Find(second.BaseUrl) != null);
            // The dialog's text is captured before choosing, because the choice dismisses the
            // dialog.
            var choice = Screen.Describe();
            Choose(second.BaseUrl);
            PhoneApp.Until(() => users.IsAuthenticated);

            Assert.Contains("Select a server to sign in", choice);
            Assert.Contains(_app.Server.BaseUrl, choice);
            Assert.Equal(second.BaseUrl, servers.Instance.BaseUrl);
            Assert.Equal(AnnaEmail, users.CurrentUser.Email);
            // Signs out through the scoped service. The next line then checks that the globally
            // resolved service is not left authenticated either.
            await users.SignOut();
            Assert.False(IoCHelper.Resolve<IUserService>().IsAuthenticated);
        }

        [Fact]
        public void SigningInWithMicrosoftGoesThroughTheWebPageAndALockedAccountShowsItsMessage()
        {
            SignedOut();
            AndroidHost.Tap(Screen.Get<View>("btn_sign_in_with_microsoft"));
            PhoneApp.Until(() => AndroidHost.Current is InterpreterHomeScreen);
            // The server's OAuthUser setting is Anna's email, so the Microsoft page flow signs her
            // in.
            Assert.Equal(AnnaEmail, IoCHelper.Resolve<IUserService>().CurrentUser.Email);

            SignedOut();
            // Points the OAuth flow at another user. The assertions below expect that user to be
            // reported as locked.
            Locked(d => d.Settings.OAuthUser = "lars@example.com");
            // The finally block restores AnnaEmail even if the wait times out, so later OAuth
            // sign-ins still reach Anna.
            try
            {
                AndroidHost.Tap(Screen.Get<View>("btn_sign_in_with_google"));
                PhoneApp.Until(() => Screen.Dialog != null);
            }
            finally
            {
                Locked(d => d.Settings.OAuthUser = AnnaEmail);
            }
            Assert.Contains("Your account has been locked", Screen.Describe());
            AndroidHost.Tap(Screen.Get<Button>("OK"));
            Assert.False(IoCHelper.Resolve<IUserService>().IsAuthenticated);
        }

        [Fact]
        public void AForgottenPasswordIsResetOnTheServerAndTheScreenCloses()
        {
            SignedOut();
            AndroidHost.Tap(Screen.Get<View>("btn_forgot_password"));
            PhoneApp.Until(() => AndroidHost.Current is PasswordRecoveryScreen);
            AndroidHost.Type(Screen.Get<EditText>("et_email"), AnnaEmail);
            AndroidHost.Tap(Screen.Get<View>("btn_submit"));
            // Even with one server, the reset asks which server to use before it is sent.
            PhoneApp.Until(() => Screen.Find(_app.Server.BaseUrl) != null);
            Choose(_app.Server.BaseUrl);

            PhoneApp.Until(() => AndroidHost.Current is SignInScreen && Screen.Dialog != null);
            Assert.Contains("Email was sent", Screen.Describe());
            // The server records each reset request's email in PasswordResets. The record is read
            // under the lock.
            Assert.Contains(AnnaEmail, Locked(d => d.PasswordResets.ToList()));
            AndroidHost.Tap(Screen.Get<Button>("OK"));
        }

        [Fact]
        public void AResetForAnUnknownEmailShowsTheServersMessageAndAnEmptyOneTheAppsOwn()
        {
            SignedOut();
            AndroidHost.Tap(Screen.Get<View>("btn_forgot_password"));
            PhoneApp.Until(() => AndroidHost.Current is PasswordRecoveryScreen);
            // With the email field left empty, the app shows its own message and no server choice.
            AndroidHost.Tap(Screen.Get<View>("btn_submit"));
            PhoneApp.Until(() => Screen.Dialog != null);
            Assert.Contains("Email is required.", Screen.Describe());
            AndroidHost.Tap(Screen.Get<Button>("OK"));

            AndroidHost.Type(Screen.Get<EditText>("et_email"), "nobody@example.com");
            AndroidHost.Tap(Screen.Get<View>("btn_submit"));
            PhoneApp.Until(() => Screen.Find(_app.Server.BaseUrl) != null);
            Choose(_app.Server.BaseUrl);
            // An unknown email does reach the server, and the dialog carries the server's message.
            // The wait also checks the text, since another dialog could already be up.
            PhoneApp.Until(() => Screen.Dialog != null && Screen.Describe().Contains("There is no account with this email."));

            AndroidHost.Tap(Screen.Get<Button>("OK"));
            // Dismissing the error keeps the recovery screen open. Back then returns to sign-in.
            Assert.IsType<PasswordRecoveryScreen>(AndroidHost.Current);
            AndroidHost.Back();
            PhoneApp.Until(() => AndroidHost.Current is SignInScreen);
        }

        [Fact]
        public void TheDeveloperSettingsButtonsFillInAServerAndCancelKeepsTheOneInUse()
        {
            SignedOut();
            // Seven taps on the logo open the developer server dialog, pre-filled with the current
            // BaseUrl.
            for (var i = 0; i < 7; i++)
                AndroidHost.Tap(Screen.Get<ImageView>("ic_logo"));
            PhoneApp.Until(() => Screen.Find("edit_server") != null);
            Assert.Equal(_app.Server.BaseUrl, Screen.Get<EditText>("edit_server").Text);

            AndroidHost.Tap(Screen.Get<Button>("btnProduction"));
            // The production button only fills the field with the first production server. Cancel
            // below must leave the app on the test server.
            Assert.Equal(Mobile.Common.Constants.Settings.ProductionServers[0].Url, Screen.Get<EditText>("edit_server").Text);
            AndroidHost.Tap(Screen.Get<Button>("Cancel"));

            Assert.Null(Screen.Dialog);
            Assert.Equal(_app.Server.BaseUrl, IoCHelper.Resolve<IAppInfoService>().Instance.BaseUrl);
        }

        [Fact]
        public void SigningOutAfterConfirmingReturnsToSignInWithNoLocalUser()
        {
            OpenSettings();
            AndroidHost.Tap(Screen.Get<View>("settings_btn_sign_out"));
            // The confirmation dialog's Sign Out button has the same title as the menu entry. The
            // wait looks for it as a Button.
            PhoneApp.Until(() => Screen.Find("Sign Out") is Button);
            AndroidHost.Tap(Screen.Get<Button>("Sign Out"));

            PhoneApp.Until(() => AndroidHost.Current is SignInScreen);
            Assert.False(IoCHelper.Resolve<IUserService>().IsAuthenticated);
            // Zero rows in the local User table shows the sign-out also cleared the stored user.
            Assert.Equal(0, LocalUsers());
        }

        [Fact]
        public async Task TheServersSignOutMessageSignsTheUserOut()
        {
            _app.SignIn(AnnaEmail);
            // Waits for the updates connection first, because the server's sign-out message can
            // only reach a connected client.
            PhoneApp.Until(() => IoCHelper.Resolve<IUpdatesService>().IsConnected);

            await _app.Server.SendSignOut(Anna);

            PhoneApp.Until(() => AndroidHost.Current is SignInScreen);
            Assert.False(IoCHelper.Resolve<IUserService>().IsAuthenticated);
            Assert.Equal(0, LocalUsers());
        }

        [Fact]
        public void ARejectedTokenSignsTheUserOut()
        {
            OpenSettings();
            Locked(d =>
            {
                // Removes every token issued to Anna, so her next authenticated request is
                // rejected. ToList copies the keys before removal changes the map.
                foreach (var token in d.Tokens.Where(t => t.Value == Anna).Select(t => t.Key).ToList())
                    d.Tokens.Remove(token);
            });

            // Toggling push notifications is the request that meets the rejected token.
            AndroidHost.Tap(Screen.Get<SwitchCompat>("interpreterSettings_switch_push_notifications"));

            PhoneApp.Until(() => AndroidHost.Current is SignInScreen);
            Assert.False(IoCHelper.Resolve<IUserService>().IsAuthenticated);
            Assert.Equal(0, LocalUsers());
            // Push notifications stay enabled on the server, so the rejected request changed
            // nothing there.
            Assert.True(Locked(d => d.UserById(Anna).PushNotificationsEnabled));
        }

        [Fact]
        public async Task MyNewNameAndPhotoAreWhatTheServerHoldsAndTheFormShows()
        {
            var screen = OpenSettings();
            // The seeded image key, kept so the server-side update below can restore it.
            var image = Locked(d => d.UserById(Anna).ImageKey);
            AndroidHost.Tap(Screen.Get<View>("settings_btn_change_image"));
            // The change-image tap is done once the view model holds a picture path.
            PhoneApp.Until(() => screen.ViewModel.PicturePath != null);
            AndroidHost.Type(Screen.Get<EditText>("settings_et_first_name"), "Annika");
            AndroidHost.Type(Screen.Get<EditText>("settings_et_last_name"), "Berg");
            AndroidHost.Tap(Screen.Get<View>("settings_btn_save"));
            // The "Settings saved" message marks the save as finished.
            PhoneApp.Until(() => AndroidHost.Messages.LastOrDefault() == "Settings saved");

            Assert.Equal(("Annika", "Berg"), Locked(d => (d.UserById(Anna).FirstName, d.UserById(Anna).LastName)));
            Assert.NotEqual(image, Locked(d => d.UserById(Anna).ImageKey));
            Assert.Equal("Annika", Screen.Get<EditText>("settings_et_first_name").Text);

            // Restores Anna's seeded name and image on the server. The open form must pick up the
            // server's update and show "Anna" again.
            await _app.Server.UpdateProfile(Anna, u => (u.FirstName, u.LastName, u.ImageKey) = ("Anna", "Novak", image));
            PhoneApp.Until(() => Screen.Get<EditText>("settings_et_first_name").Text == "Anna");
            Assert.Equal("Novak", Screen.Get<EditText>("settings_et_last_name").Text);
            AndroidHost.Back();
        }

        [Fact]
        public void CallsRingInTheAppOrOnThePhoneAsChosen()
        {
            OpenSettings();
            AndroidHost.Tap(Screen.Get<SwitchCompat>("interpreterSettings_switch_application"));
            // Saved waits for both the server change and the loader to clear, so the other switch
            // is read only after the app has settled.
            Saved(d => d.UserById(Anna).DeviceType == (int)DeviceTypeEnum.WebClient);
            // The two switches exclude each other: turning one on turns the other off.
            Assert.False(Screen.Get<SwitchCompat>("interpreterSettings_switch_phone").Checked);

            AndroidHost.Tap(Screen.Get<SwitchCompat>("interpreterSettings_switch_phone"));
            Saved(d => d.UserById(Anna).DeviceType == (int)DeviceTypeEnum.Phone);
            Assert.False(Screen.Get<SwitchCompat>("interpreterSettings_switch_application").Checked);
            AndroidHost.Back();
        }

        [Fact]
        public void PushNotificationsTurnOffAndOnOnTheServer()
        {
            OpenSettings();
            var push = Screen.Get<SwitchCompat>("interpreterSettings_switch_push_notifications");
            // Seeded on. Two taps leave it on again for later tests.
            Assert.True(push.Checked);

            AndroidHost.Tap(push);
            Saved(d => !d.UserById(Anna).PushNotificationsEnabled);
            AndroidHost.Tap(push);
            Saved(d => d.UserById(Anna).PushNotificationsEnabled);
            Assert.True(IoCHelper.Resolve<IUserService>().CurrentUser.PushNotificationsEnabled);
            AndroidHost.Back();
        }

        [Fact]
        public void SentLogsReachTheServerAndTheirIdShows()
        {
            OpenSettings();
            AndroidHost.Tap(Screen.Get<View>("settings_btn_send_logs"));
            PhoneApp.Until(() => Screen.Find("Send") is Button);
            AndroidHost.Tap(Screen.Get<Button>("Send"));
            PhoneApp.Until(() => Screen.Describe().Contains("Your logs Id:"));

            // The newest log entry is the one just sent. Its fields are read by name.
            var log = Locked(d => d.Logs.Last());
            Assert.Contains($"Your logs Id: {log["Id"]}", Screen.Describe());
            Assert.Equal(Anna, (int)log["UserAccountId"]);
            Assert.Contains("[API]", (string)log["Message"]);
            AndroidHost.Tap(Screen.Get<Button>("OK"));
            AndroidHost.Back();
        }

        [Fact]
        public void AMultiAccountInterpreterSeesTheAccountsFromTheServer()
        {
            _app.SignIn(AnnaEmail);
            AndroidHost.NavigateUp();
            TapMenu("Accounts");
            // Waits until the rows count is exactly 2, so the description below holds both
            // accounts.
            PhoneApp.Until(() => AndroidHost.Current is AccountsScreen && Screen.Rows.Count == 2);

            var rows = Screen.Describe();
            Assert.Contains("Norlaro Interpreting", rows);
            Assert.Contains("Metro Language Services", rows);
            AndroidHost.Back();
        }

        // ---- helpers

        void SignedOut()
        {
            // Signs out synchronously if a previous test left a session.
            var users = IoCHelper.Resolve<IUserService>();
            if (users.IsAuthenticated)
                users.SignOut().GetAwaiter().GetResult();
            // Backs out of the recovery screen, which a password test can leave open.
            if (AndroidHost.Current is PasswordRecoveryScreen)
                AndroidHost.Back();
            // Also waits for no dialog, so a leftover message cannot take the next tap.
            PhoneApp.Until(() => AndroidHost.Current is SignInScreen && Screen.Dialog == null);
        }

        InterpreterSettingsScreen OpenSettings()
        {
            // Opens the drawer with NavigateUp, then picks Settings.
            _app.SignIn(AnnaEmail);
            AndroidHost.NavigateUp();
            TapMenu("Settings");
            // Anna's email in the form shows the settings have loaded, not just that the screen
            // exists.
            PhoneApp.Until(() => AndroidHost.Current is InterpreterSettingsScreen && Screen.Get<EditText>("settings_et_email").Text == AnnaEmail);
            return (InterpreterSettingsScreen)AndroidHost.Current;
        }

        /// <summary>Taps the choice with this title in the selection dialog.</summary>
        static void Choose(string title) => AndroidHost.Tap((View)Screen.Get<TextView>(title).Parent);

        /// <summary>Taps the drawer's row with this title, found and tapped at once (Home rebuilds the menu as it loads).</summary>
        static void TapMenu(string title)
        {
            // The row is found and tapped inside one condition. A row rebuilt between the search
            // and the tap is never used; the wait simply tries again.
            var list = PhoneApp.Shown<ListView>("lst_menu_items");
            PhoneApp.Until(() => Enumerable.Range(0, list.ChildCount).Select(list.GetChildAt).FirstOrDefault(r => r.IsShown && Has(r, title)) is View row && Tapped(row));
        }

        /// <summary>
        /// Returns true so that a successful tap ends the wait in TapMenu.
        /// </summary>
        static bool Tapped(View view)
        {
            AndroidHost.Tap(view);
            return true;
        }

        /// <summary>
        /// A TextView matches only on exact text. A ViewGroup matches if any descendant does. Any
        /// other view never matches.
        /// </summary>
        static bool Has(View view, string text) =>
            view is TextView t ? t.Text == text : view is ViewGroup g && Enumerable.Range(0, g.ChildCount).Any(i => Has(g.GetChildAt(i), text));

        /// <summary>Waits until the server holds the change and the app's loader is gone, as before a user's next tap.</summary>
        void Saved(Func<Store, bool> done) => PhoneApp.Until(() => Locked(done) && IoCHelper.Resolve<IProcessStorage>().GetBlockers().Count == 0);

        static int LocalUsers()
        {
            var db = IoCHelper.Resolve<IDbContext>();
            // Counts rows through RunDbOperation instead of touching Db directly.
            return db.RunDbOperation(() => db.Db.Table<Mobile.Domain.Models.Account.User>().Count());
        }

        T Locked<T>(Func<Store, T> read)
        {
            // Holds the server data's Sync lock for the whole read or change, so server handlers
            // cannot modify the Store halfway through.
            lock (_app.Server.Data.Sync)
                return read(_app.Server.Data);
        }

        /// <summary>
        /// Wraps a change as a read that returns 0, so both paths take the same lock.
        /// </summary>
        void Locked(Action<Store> change) => Locked(d => { change(d); return 0; });

        /// <summary>The server list as production gives it, here two stand-in servers.</summary>
        sealed class TwoServers : IAppInfoService
        {
            readonly List<ServerConfig> _servers;

            public TwoServers(string first, string second)
            {
                _servers = new List<ServerConfig> { new ServerConfig(first, first), new ServerConfig(second, second) };
                // Copies DeviceID from the globally registered service, so the device id stays as
                // it was. Sign-in starts on the first server.
                Instance = new AppInfo { DeviceID = IoCHelper.Resolve<IAppInfoService>().Instance.DeviceID, BaseUrl = first };
            }

            public AppInfo Instance { get; }

            /// <summary>
            /// Returns both servers in the order given.
            /// </summary>
            public IReadOnlyList<ServerConfig> GetServersToWorkWith() => _servers;

            /// <summary>
            /// Empty body: choosing a server only changes Instance in memory.
            /// </summary>
            public void Save()
            {
            }
        }
    }
}
