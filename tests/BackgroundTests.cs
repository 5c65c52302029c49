/*
 * Tests that the phone app handles background events: push payloads are injected with
 * AndroidHost.Push, hub messages are sent by the test server, and PhoneApp.Until polls until the
 * app's services or screens show the result. Every test signs in first, because the PhoneApp
 * fixture is shared across the "phone" collection and keeps its state between tests. The Push
 * helper builds the payload shape that the app's handler reads, with the app's fields under
 * custom.a. ToBackground and OpenApp bracket the tests that need the app hidden. OpenApp always
 * runs in a finally block, so a failed test still hands the next one a foreground app. All reads
 * and writes of server data take the Data.Sync lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using TORRINOR.Mobile.Android;
using TORRINOR.Mobile.Android.Screens;
using TORRINOR.Mobile.Android.Screens.Appointment;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Mobile.Android.Screens.Note;
using TORRINOR.Mobile.Android.Services;
using TORRINOR.Mobile.Android.Services.Twilio;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.UIController.Controllers;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Phone;
using TORRINOR.Server;
using Xunit;

namespace TORRINOR.Tests
{
    /// <summary>Pushes, the jobs they start, and live updates from updatesHub.</summary>
    [Collection("phone")]
    public class BackgroundTests
    {
        /// <summary>
        /// User account id of the signed-in interpreter. Pushes carry it as userAccountId, and the
        /// server looks the user up by it.
        /// </summary>
        const int Anna = 1;
        /// <summary>
        /// Fixture from the "phone" collection, shared by every test in it, so any server data a
        /// test changes must be put back.
        /// </summary>
        readonly PhoneApp _app;

        public BackgroundTests(PhoneApp app) => _app = app;

        [Fact]
        public async Task ACallPushWithNoScreenInFrontRingsAndOpensTheIncomingCallScreen()
        {
            _app.SignIn("anna@example.com");
            // Waits for the call flow connection before the app is backgrounded. The later wait
            // for the Incoming state depends on this connection being up.
            PhoneApp.Until(() => IoCHelper.Resolve<ICallFlowService>().IsConnected);
            ToBackground();
            try
            {
                // await using disposes the client hub when the test ends, which closes the
                // client's side of the call.
                await using var carla = await CarlaCalls();
                // The call reaches the state manager while no screen is active. The screen should
                // then come from the push below, not from the state change.
                PhoneApp.Until(() => IoCHelper.Resolve<IInterpreterCallStateManager>().State == InterpreterCallerStateEnum.Incoming);
                Assert.False(TorrinorApp.HasActiveScreen);

                Push("IncomingCall", new JObject { ["callId"] = 1, ["userAccountId"] = Anna }, "Call", "Carla Diaz is calling");

                PhoneApp.Shown<TextView>("Carla Diaz");
                Assert.Equal("English > Spanish", Screen.Get<TextView>("lblLanguages").Text);
                // The notification keyed 1010 carries the push's alert text. The test below
                // expects Back to remove it.
                Assert.Equal("Carla Diaz is calling", AndroidHost.Notifications[1010].Text);
                // Back on the incoming call screen returns to Home and clears the call
                // notification.
                AndroidHost.Back();
                PhoneApp.Until(() => AndroidHost.Current is InterpreterHomeScreen && !AndroidHost.Notifications.ContainsKey(1010));
            }
            finally
            {
                // Runs in finally so that an assertion failure above still leaves the app in front
                // for the next test.
                OpenApp();
            }
        }

        [Fact]
        public void ACallPushForTheVoiceSdkReachesTheVoiceService()
        {
            _app.SignIn("anna@example.com");

            // A push with twi_ keys and no custom field goes to TwilioVoiceService rather than to
            // the app's own notification handling.
            AndroidHost.Push(new Dictionary<string, string> { ["twi_account_sid"] = "AC1", ["twi_message_type"] = "twilio.voice.call", ["twi_from"] = "client:carla" });

            // The service is created by the push, so the poll waits until it exists and holds the
            // invite.
            PhoneApp.Until(() => AndroidHost.Services.OfType<TwilioVoiceService>().SingleOrDefault()?.CallInvite != null);
            // Rejects the invite on the UI thread so it does not carry over into later tests.
            AndroidHost.Run(AndroidHost.Services.OfType<TwilioVoiceService>().Single().RejectCallInvite);
        }

        [Fact]
        public void AHeartbeatPushReportsOnlineToTheServer()
        {
            _app.SignIn("anna@example.com");
            // Clears the heartbeat under the lock, so that any later non-null value can only come
            // from the push below.
            lock (_app.Server.Data.Sync)
                _app.Server.Data.UserById(Anna).LastHeartbeat = null;

            // Poke push with an empty title and alert. Only its side effect on the server is
            // checked.
            Push("Poke", new JObject { ["userAccountId"] = Anna }, "", "");

            // Takes the lock inside the poll because the server writes the heartbeat on its own
            // threads.
            PhoneApp.Until(() => { lock (_app.Server.Data.Sync) return _app.Server.Data.UserById(Anna).LastHeartbeat != null; });
        }

        [Fact]
        public void ANewPushTokenIsStoredThenRegisteredWithThePushProviderAndTheServer()
        {
            _app.SignIn("anna@example.com");
            // Sets TORRINOR_PUSH_URL to the test server's base URL before the new token arrives.
            Environment.SetEnvironmentVariable("TORRINOR_PUSH_URL", _app.Server.BaseUrl);
            var appInfo = IoCHelper.Resolve<IAppInfoService>().Instance;

            // Simulates the push provider handing the app a new token.
            AndroidHost.NewToken("fcm-token-2");

            // The token is stored synchronously, before NewToken returns. Registration with the
            // server happens later, hence the poll that follows.
            Assert.Equal("fcm-token-2", appInfo.PushNotificationId);
            PhoneApp.Until(() =>
            {
                lock (_app.Server.Data.Sync)
                {
                    // Both registrations must be done: a player whose Identifier is the new token,
                    // and this device's entry under the user whose PlayerId points at that
                    // player's Id.
                    var player = _app.Server.Data.Players.FirstOrDefault(p => (string)p["Identifier"] == "fcm-token-2");
                    return player != null && _app.Server.Data.UserById(Anna).Devices.TryGetValue(appInfo.DeviceID, out var device) && (string)device["PlayerId"] == (string)player["Id"];
                }
            });
        }

        [Fact]
        public void AppointmentAndNotePushesRaiseNotificationsThatOpenTheirScreens()
        {
            _app.SignIn("anna@example.com");

            // General pushes use notification key 0, which is read on the next line.
            Push("Appointment", new JObject { ["appointmentId"] = 5003, ["userAccountId"] = Anna }, "New appointment", "Parent-teacher meeting");
            Assert.Equal("New appointment", AndroidHost.Notifications[0].Title);
            // Tapping the notification opens the appointment screen for appointmentId 5003. The
            // header shown below confirms it.
            AndroidHost.TapNotification(0);
            PhoneApp.Until(() => AndroidHost.Current is AppointmentInfoScreen);
            PhoneApp.Shown<TextView>("APPOINTMENT #5003");
            AndroidHost.Back();

            // This push has no userAccountId, yet it is still shown and its tap opens the notes
            // screen.
            Push("AppointmentNote", new JObject { ["appointmentId"] = 5003 }, "New note", "Parking is at the back of the school.");
            AndroidHost.TapNotification(0);
            PhoneApp.Until(() => AndroidHost.Current is AppointmentNotesScreen);
            PhoneApp.Shown<TextView>("APPOINTMENT #5003");
            AndroidHost.Back();
            PhoneApp.Until(() => AndroidHost.Current is InterpreterHomeScreen);
        }

        [Fact]
        public void PushesForAnotherAccountOrOfAnUnknownFormAreDroppedAndOneWithoutATypeIsShownAsIs()
        {
            _app.SignIn("anna@example.com");
            // Cancels any notification 0 left by earlier tests, so the ContainsKey check below
            // depends only on these pushes.
            AndroidHost.Run(() => new NotificationManager().Cancel(0));

            // Four pushes that must raise nothing: one for another account, one without
            // appointmentId, one of an unknown type, and one with no custom data.
            Push("Appointment", new JObject { ["appointmentId"] = 5003, ["userAccountId"] = 2 }, "For Ben", "");
            Push("Appointment", new JObject { ["userAccountId"] = Anna }, "No appointment", "");
            Push("SomethingNew", new JObject(), "Unknown type", "");
            AndroidHost.Push(new Dictionary<string, string> { ["title"] = "No custom data" });
            Assert.False(AndroidHost.Notifications.ContainsKey(0));

            // custom.a is present but has no notificationType. The notification text is taken from
            // the body field of the JSON alert.
            AndroidHost.Push(new Dictionary<string, string> { ["title"] = "Hello", ["alert"] = "{\"body\":\"From the office\"}", ["custom"] = "{\"a\":{}}" });
            Assert.Equal("From the office", AndroidHost.Notifications[0].Text);
            AndroidHost.TapNotification(0);
            // Tapping the untyped notification just brings the app up on Home.
            PhoneApp.Until(() => AndroidHost.Current is InterpreterHomeScreen);
        }

        [Fact]
        public async Task ADataUpdateRecountsTheScheduledCallsOnTheirTab()
        {
            _app.SignIn("anna@example.com");
            // UpdateData only reaches the app over the updates hub, so the test waits for it to be
            // online.
            PhoneApp.Until(() => IoCHelper.Resolve<IUpdatesService>().IsOnline);
            // Baseline count. The two updates below change it by one and then restore it.
            var before = int.Parse(PhoneApp.Shown<TextView>("tv_counter").Text);
            Thread.Sleep(1000); // Home's own load ends: a reload asked for meanwhile is dropped

            // Setting state 7 on appointment 5008 should drop it from the scheduled count, which
            // the next poll expects as one fewer.
            Locked(d => d.AppointmentById(5008).StateId = 7);
            await _app.Server.UpdateData(Anna, (int)ClientDataTypeEnum.ScheduledCallQuantity);
            PhoneApp.Until(() => Screen.Find("tv_counter") is TextView t && t.Text == (before - 1).ToString());
            // Pauses again before the next reload request, for the same reason as the sleep above.
            Thread.Sleep(1000);

            // Restores state 5. The count returns to the baseline and the seeded data is left as
            // other tests expect.
            Locked(d => d.AppointmentById(5008).StateId = 5);
            await _app.Server.UpdateData(Anna, (int)ClientDataTypeEnum.ScheduledCallQuantity);
            PhoneApp.Until(() => Screen.Find("tv_counter") is TextView t && t.Text == before.ToString());
        }

        [Fact]
        public async Task APolicyChangeReloadsTheLanguagesOfferedForCalls()
        {
            _app.SignIn("anna@example.com");
            var dictionary = IoCHelper.Resolve<IDictionaryService>();
            // Joins the English names of the audio languages offered for company 100, so the order
            // of the languages is part of the comparison.
            string Offered() => string.Join(",", dictionary.GetLanguagesFor(CommunicationTypeEnum.Audio, 100).Select(l => l.EnglishName));
            // Keeps a reference to the live policy object so its language list can be swapped and
            // later restored.
            var policy = Locked(d => d.CompanyById(100).LanguagePolicies.Single(p => p.Id == 1));
            var seeded = policy.LanguageIds;

            // A shorter list in reverse order. Once the app reloads, Offered should follow this
            // order, giving "Spanish,English".
            Locked(d => policy.LanguageIds = new List<int> { 2, 1 });
            await _app.Server.SendPolicyChange(Anna, 1);
            PhoneApp.Until(() => Offered() == "Spanish,English");

            Locked(d => policy.LanguageIds = seeded);
            // Restores the seeded list and sends the "policyCreated" variant, which must also
            // trigger a reload.
            await _app.Server.SendPolicyChange(Anna, 1, "policyCreated");
            PhoneApp.Until(() => Offered() == "English,Spanish,French,German");
        }

        [Fact]
        public async Task AForceStopInTheBackgroundIsRestoredOnlyWhileACallRingsOrTheAppOpens()
        {
            _app.SignIn("anna@example.com");
            var updates = IoCHelper.Resolve<IUpdatesService>();
            var connections = IoCHelper.Resolve<IConnectionController>();
            // Waits until initial data is loaded and the interpreter is Online before subscribing,
            // so the first connection is not counted as a restore.
            PhoneApp.Until(() => connections.InitialDataLoaded && IoCHelper.Resolve<IInterpreterCallStateManager>().State == InterpreterCallerStateEnum.Online);
            var restored = 0;
            // Counts every reconnection of the updates hub after the force-stops below.
            connections.UpdatesHubConnected += (s, e) => restored++;
            // The incoming call push raises notification 1010 and starts
            // IncomingCallBackgroundService, which the wait after the dismissal relies on.
            Push("IncomingCall", new JObject { ["callId"] = 99, ["userAccountId"] = Anna }, "Call", "Ringing");
            PhoneApp.Until(() => AndroidHost.Notifications.ContainsKey(1010) && AndroidHost.Current is InterpreterHomeScreen);
            ToBackground();
            try
            {
                // A force-stop while a call notification is ringing must reconnect the hub once.
                await _app.Server.SendForceStop(Anna);
                PhoneApp.Until(() => restored == 1);

                // Dismissing the call removes its notification and stops the background service.
                // After that, nothing should keep the app connected.
                IoCHelper.Resolve<ICallService>().DismissIncomingCallNotification();
                PhoneApp.Until(() => !AndroidHost.Notifications.ContainsKey(1010) && !AndroidHost.Services.Any(x => x is IncomingCallBackgroundService));
                // A second force-stop with nothing ringing. The sleep and the repeated check catch
                // a reconnection that arrives late.
                await _app.Server.SendForceStop(Anna);
                PhoneApp.Until(() => !updates.IsConnected);
                Thread.Sleep(1000);
                Assert.False(updates.IsConnected);
            }
            finally
            {
                OpenApp();
            }
            // Opening the app restores the connection, bringing the count to two.
            PhoneApp.Until(() => restored == 2);
        }

        /// <summary>
        /// Runs f under the Sync lock and returns its result, because server threads change the
        /// same Store.
        /// </summary>
        T Locked<T>(Func<Store, T> f)
        {
            lock (_app.Server.Data.Sync)
                return f(_app.Server.Data);
        }

        /// <summary>Sends the app behind the home screen, as Back on Home does.</summary>
        static void ToBackground()
        {
            // Back only sends the app to the background from Home, so the test waits to be there
            // first.
            PhoneApp.Until(() => AndroidHost.Current is InterpreterHomeScreen);
            AndroidHost.Back();
            // Waits until the app itself sees that it is in the background, not just for the
            // screen change.
            PhoneApp.Until(() => IoCHelper.Resolve<IApplicationStateProvider>().InBackground);
        }

        /// <summary>Taps the app's icon: the launcher screen brings Home to the front.</summary>
        static void OpenApp()
        {
            // Starts SplashScreen with the main action and NewTask, as a launcher tap would.
            AndroidHost.Run(() => AndroidHost.Application.StartActivity(new Intent(AndroidHost.Application, typeof(SplashScreen)).SetAction(Intent.ActionMain).AddFlags(ActivityFlags.NewTask)));
            // Waits for both Home and an active screen, since either can appear before the other.
            PhoneApp.Until(() => AndroidHost.Current is InterpreterHomeScreen && TorrinorApp.HasActiveScreen);
        }

        /// <summary>A push as the push provider sends it: title, alert, and the app's fields under custom.a.</summary>
        static void Push(string type, JObject fields, string title, string alert)
        {
            // Writes the type into the caller's JObject, so the fields object is changed.
            fields["notificationType"] = type;
            // custom holds a JSON string of the object {"a": fields}, not a nested dictionary.
            AndroidHost.Push(new Dictionary<string, string> { ["title"] = title, ["alert"] = alert, ["custom"] = new JObject { ["a"] = fields }.ToString() });
        }

        /// <summary>Carla calls through the client hub, as her app would; the server offers the call to an online interpreter.</summary>
        async Task<HubConnection> CarlaCalls()
        {
            string token;
            // Issues a token for the client user under the lock, because IssueToken changes the
            // shared store.
            lock (_app.Server.Data.Sync)
                token = _app.Server.Data.IssueToken(_app.Server.Data.Users.First(u => u.Email == "carla@example.com"));
            // Uses the Newtonsoft JSON protocol so the hub can pass JObject arguments and results.
            // The token is supplied through AccessTokenProvider.
            var hub = new HubConnectionBuilder().WithUrl(_app.Server.BaseUrl + "clientHub", o => o.AccessTokenProvider = () => Task.FromResult(token)).AddNewtonsoftJsonProtocol().Build();
            await hub.StartAsync();
            var result = await hub.InvokeAsync<JObject>("MakeCall", new JObject { ["LanguageFromId"] = 1, ["LanguageToId"] = 2, ["ServiceTypeId"] = 1 });
            // On failure, the server's Error text becomes the assertion message.
            Assert.True((bool)result["Success"], (string)result["Error"]);
            // The caller owns the connection and must dispose it, which the test does with await
            // using.
            return hub;
        }
    }
}
