/*
 * Tests on-demand calls on the interpreter's phone, with the client's side played by the nested
 * Carla class over SignalR hubs, as a client app would do it. Helpers build on each other: Online
 * signs in and makes sure the interpreter is online, Incoming adds a ringing call, and InCall
 * accepts it. Carla records each changeState the server pushes, so tests can wait for call paths
 * and learn the call id. OfCall and Locked read the server's call record under the Data.Sync lock
 * to check what the server saw. The constructor and Dispose shift scheduled call 5007 by one day
 * and back around every test.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using TORRINOR.Mobile.Android.Screens.Interpreter;
using TORRINOR.Mobile.Android.Services.Twilio;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.UIController.Controllers;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Phone;
using TORRINOR.Server;
using Xunit;

namespace TORRINOR.Tests
{
    /// <summary>On-demand calls on anna's phone; carla calls her from a plain clientHub connection, as her app would.</summary>
    [Collection("phone")]
    public class CallTests : IDisposable
    {
        /// <summary>
        /// User account id of the interpreter whose phone is driven. It is used to look up
        /// server-side user and call data.
        /// </summary>
        const int Anna = 1;
        readonly PhoneApp _app;

        /// <summary>While anna's scheduled call 5007 can be joined (from the start) Home holds her on the Scheduled tab,
        /// so each test moves it a day on, and back at the end.</summary>
        public CallTests(PhoneApp app)
        {
            _app = app;
            // xUnit creates a new instance for each test, so this shift happens before every test
            // and Dispose undoes it after.
            MoveScheduledCall(1);
        }

        /// <summary>
        /// Called by xUnit after each test, even a failed one, so appointment 5007 is always moved
        /// back.
        /// </summary>
        public void Dispose() => MoveScheduledCall(-1);

        void MoveScheduledCall(int days)
        {
            Locked(d =>
            {
                var a = d.AppointmentById(5007);
                // Moves start and end by the same number of days, keeping the duration. The tuple
                // assignment returns a value only so the lambda fits Locked's Func.
                return (a.StartTime, a.EndTime) = (a.StartTime.AddDays(days), a.EndTime.AddDays(days));
            });
            // Tells the app to reload the data. Wait blocks because a constructor cannot await.
            _app.Server.UpdateData(Anna, 5).Wait();
        }

        [Fact]
        public void GoingOfflineAndOnlineOnTheOnDemandTabIsWhatTheServerSees()
        {
            OnDemandTab();
            PhoneApp.Until(() => Badge == "Online");

            Tap("btn_on_off");
            PhoneApp.Until(() => Badge == "Offline");
            // The server's ForceOnline flag must follow the button, not only the badge.
            Assert.False(Locked(d => d.UserById(Anna).ForceOnline));

            Tap("btn_on_off");
            PhoneApp.Until(() => Badge == "Online");
            Assert.True(Locked(d => d.UserById(Anna).ForceOnline));
        }

        [Fact]
        public async Task AnIncomingCallShowsTheCallerAndAcceptingItOpensTheVoiceCallOnBothSides()
        {
            await using var carla = await Incoming(video: false);
            Assert.Equal("Carla Diaz", Screen.Get<TextView>("lblInterlocutorName").Text);
            Assert.Equal("English > Spanish", Screen.Get<TextView>("lblLanguages").Text);

            Tap("btnAcceptCall");

            // Has looks for the CallConnected path recorded for the current call id. Both the
            // client side and the phone screen must reach the connected state.
            PhoneApp.Until(() => carla.Has(CallFlow.CallConnected) && AndroidHost.Current is InterpreterVoiceCallScreen);
            Assert.Equal(CallPhase.Connected, OfCall(carla, c => c.Phase));
            await Hangup(carla);
            // Hangup also dismisses the rating dialog. The server records that dismissal against
            // the interpreter's id.
            PhoneApp.Until(() => OfCall(carla, c => c.RateDismissedBy.Contains(Anna)));
        }

        [Fact]
        public async Task DecliningAnIncomingCallOrItsCallerHangingUpLeavesTheInterpreterOnline()
        {
            await using var declined = await Incoming(video: false);
            // Back on the incoming call screen declines. The server then marks the call ended and
            // failed, with no connect time.
            AndroidHost.Back();
            PhoneApp.Until(() => AndroidHost.Current is InterpreterHomeScreen && State == InterpreterCallerStateEnum.Online);
            Assert.True(OfCall(declined, c => c is { Phase: CallPhase.Ended, IsFailed: true, TimeConnected: null }));

            await using var lost = await Incoming(video: false);
            // The client hangs up before the call is answered. The phone must return to Home
            // online, with no call info left.
            await lost.Hangup();
            PhoneApp.Until(() => AndroidHost.Current is InterpreterHomeScreen && State == InterpreterCallerStateEnum.Online);
            Assert.Null(IoCHelper.Resolve<IInterpreterCallStateManager>().CallInfo);
        }

        [Fact]
        public async Task AVoiceCallMutesSwitchesToSpeakerAndHangsUpAfterConfirmingOnBothSides()
        {
            await using var carla = await InCall(video: false);

            Tap("cb_mute");
            Tap("cb_speaker");
            // Waits for the voice service to show both toggles, since they are applied
            // asynchronously.
            PhoneApp.Until(() => AndroidHost.Services.OfType<TwilioVoiceService>().SingleOrDefault() is { Muted: true, SpeakerphoneOn: true });

            Tap("btn_cancel_call");
            // The first end tap only opens a confirmation. "End Call" on it ends the call.
            Assert.Contains("Are you sure", Screen.Describe());
            Tap("End Call");

            PhoneApp.Until(() => carla.Has(CallFlow.CallCompletedSuccessfully) && AndroidHost.Current is InterpreterHomeScreen);
            Assert.Equal(CallPhase.Ended, OfCall(carla, c => c.Phase));
            DismissRating();
        }

        [Fact]
        public async Task AVideoCallJoinsTheRoomBeginsVideoMutesFlipsTheCameraAndEnds()
        {
            await using var carla = await InCall(video: true);
            // Video calls start TwilioVideoService. The buttons below need the call in progress.
            PhoneApp.Until(() => TwilioVideoService.CallInProgress);

            Tap("beginVideo_btn_beginVideo");
            // The begin video button is removed once tapped.
            Assert.Null(Screen.Find("beginVideo_btn_beginVideo"));
            Tap("fab_call_video_participant_mute");
            Tap("fabFlip");

            Tap("fabEndCall");
            Tap("End Call");
            PhoneApp.Until(() => carla.Has(CallFlow.CallCompletedSuccessfully) && AndroidHost.Current is InterpreterHomeScreen);
            Assert.False(TwilioVideoService.CallInProgress);
            DismissRating();
        }

        [Fact]
        public async Task ChatDuringACallReachesTheClientAndShowsHerReply()
        {
            await using var carla = await InCall(video: false);
            var received = new ConcurrentQueue<string>();
            // Collects what the client receives on chatHub. Disposing the chat connection leaves
            // the room.
            await using var chat = await carla.Chat(received.Enqueue);

            Tap("lyt_chat");
            AndroidHost.Type(PhoneApp.Shown<EditText>("etReply"), "Hello, I am your interpreter.");
            Tap("btnSend");
            PhoneApp.Until(() => received.Any(m => m.Contains("Hello, I am your interpreter.")));

            // The client replies as user Id 3, with the message sent as a JSON string, as the chat
            // hub's Send expects.
            await chat.InvokeAsync<JObject>("Send", carla.CallId, new JObject { ["User"] = new JObject { ["Id"] = 3 }, ["Text"] = "Gracias", ["SentTime"] = DateTime.UtcNow }.ToString());
            PhoneApp.Until(() => Screen.Find("Gracias") != null);
            // Both messages are stored on the server call: the interpreter's and the reply.
            Assert.Equal(2, OfCall(carla, c => c.Chat.Count));
            await Hangup(carla);
        }

        [Fact]
        public async Task AThirdPartyDialledByPhoneJoinsTheCallAndIsMutedThenRemoved()
        {
            await using var carla = await InCall(video: false);

            Tap("btn_add");
            // Picks the country by its flag, which sets the +1 prefix shown in the formatted
            // number below.
            Tap("🇺🇸");
            // Dial keys are found by their spelled-out names. The ten digits form the number whose
            // formatted form is asserted below.
            foreach (var key in new[] { "Two", "Zero", "Two", "Five", "Five", "Five", "Zero", "One", "Two", "Three" })
                Tap("btnDial" + key);
            Assert.Equal("+1 202-555-0123", Screen.Get<TextView>("lblPhoneNumber").Text);
            Tap("btnCall");

            // The dial dialog closes and the participant appears in the list under its E.164 form,
            // without spaces or dashes.
            PhoneApp.Until(() => Screen.Dialog == null && Screen.Find("+12025550123") != null);
            Assert.Equal(4, OfCall(carla, c => c.Participants.Single().StatusId));
            Tap("mute");
            PhoneApp.Until(() => OfCall(carla, c => c.Participants.Single().IsMuted));
            Tap("hangup");
            // Hangup removes the participant from the screen, and the server marks it inactive.
            PhoneApp.Until(() => Screen.Find("+12025550123") == null && !OfCall(carla, c => c.Participants.Single().IsActive));
            await Hangup(carla);
        }

        [Fact]
        public async Task SharingAVideoCallSendsTheServersJoinLinkByLinkAndByEmail()
        {
            await using var carla = await InCall(video: true);

            Tap("fab_call_video_participant_add");
            Tap("btnShareCallShareLinkToCall");
            // AndroidHost.Opened records what the app passed on. The shared link must end with the
            // server's join path, "M", and the call id.
            PhoneApp.Until(() => AndroidHost.Opened.Any(o => o.EndsWith(_app.Server.BaseUrl + "join/M" + carla.CallId)));
            Tap("btnShareCallShareByEmail");
            // The email text must carry the meeting title and the same M-prefixed meeting id.
            PhoneApp.Until(() => AndroidHost.Opened.Any(o => o.Contains("Join Carla's Meeting") && o.Contains("Meeting ID: M" + carla.CallId)));

            AndroidHost.Back();
            await Hangup(carla);
        }

        [Fact]
        public async Task AGuestAskingToJoinAVideoCallIsAdmittedOrRejected()
        {
            await using var carla = await InCall(video: true);

            // Returns the new participant's id, which the final assertion uses to find its status.
            var admitted = await _app.Server.RequestThirdPartyJoin(carla.CallId, "Dr. Ruiz");
            Assert.Equal("Dr. Ruiz would like to join.", PhoneApp.Shown<TextView>("information").Text);
            Tap("admit");
            PhoneApp.Until(() => Screen.Find("information") == null);
            var rejected = await _app.Server.RequestThirdPartyJoin(carla.CallId, "Unknown caller");
            PhoneApp.Shown<TextView>("Unknown caller would like to join.");
            Tap("remove");
            PhoneApp.Until(() => Screen.Find("information") == null);

            // Checks the status the server gives each guest: 4 for the admitted one and 8 for the
            // rejected one.
            Assert.Equal((4, 8), OfCall(carla, c => (c.Participants.Single(p => p.ParticipantId == admitted).StatusId, c.Participants.Single(p => p.ParticipantId == rejected).StatusId)));
            await Hangup(carla);
        }

        [Fact]
        public async Task RatingAFinishedCallKeepsTheRatingOnTheServer()
        {
            await using var carla = await InCall(video: false);
            // The client hangs up, so the rating dialog comes up on the phone without a local end
            // tap.
            await carla.Hangup();

            PhoneApp.Until(() => AndroidHost.Current is InterpreterHomeScreen && Screen.Find("Rate") != null);
            AndroidHost.Run(() =>
            {
                // The list holds four views, and indexes 0 and 3 are tapped. The assertion below
                // expects the server to store 4 for CallQuality and 5 for PeerRate.
                var stars = Screen.Views.Where(v => AndroidHost.IdName(v.Id) is "iv_star_4" or "iv_star_5").ToList();
                AndroidHost.Tap(stars[0]);
                AndroidHost.Tap(stars[3]);
                AndroidHost.Tap(Screen.Get<Button>("Rate"));
            });

            PhoneApp.Until(() => Screen.Dialog == null && OfCall(carla, c => c.InterpreterRating) != null);
            Assert.Equal("4/5", OfCall(carla, c => c.InterpreterRating["CallQuality"] + "/" + c.InterpreterRating["PeerRate"]));
        }

        [Fact]
        public async Task ACallTakenOnAnotherDeviceRefusesASecondAcceptShowsAsSuchAndCanBeEndedHere()
        {
            Online();
            // Signs in to the same interpreter account again as a second device, with account type
            // 2 on interpreterHub, so the call is offered to both.
            await using var tablet = await Carla.Device(_app.Server.BaseUrl, "anna@example.com", PhoneApp.Password, 2, "interpreterHub");
            await using var carla = await Carla.Call(_app.Server.BaseUrl, video: false);
            PhoneApp.Shown<View>("btnAcceptCall");

            // In one step on the UI thread, so the phone still shows the call ringing when it is tapped.
            AndroidHost.Run(() =>
            {
                // The other device takes the call before the phone's accept tap, all inside one
                // UI-thread step.
                Assert.True((bool)tablet.InvokeAsync<JObject>("PickCall", carla.CallId).GetAwaiter().GetResult()["Success"]);
                AndroidHost.Tap(Screen.Get<View>("btnAcceptCall"));
            });
            PhoneApp.Until(() => Screen.Describe().Contains("Cannot answer the call."));
            // The dialog's OK is tapped on InterpreterConnectedOnAnotherDeviceScreen, which then
            // shows the caller.
            TapWhenShown("OK", typeof(InterpreterConnectedOnAnotherDeviceScreen));
            Assert.Equal("Carla Diaz", PhoneApp.Shown<TextView>("lblInterlocutorName").Text);

            // Back from this screen asks to end the call, and "End Call" confirms it from this
            // phone.
            AndroidHost.Back();
            Tap("End Call");
            PhoneApp.Until(() => carla.Has(CallFlow.CallCompletedSuccessfully) && AndroidHost.Current is InterpreterHomeScreen);
            DismissRating();
        }

        /// <summary>
        /// Shown waits for the view first, so a tap never runs before the view exists.
        /// </summary>
        static void Tap(string key) => AndroidHost.Tap(PhoneApp.Shown<View>(key));

        static string Badge => Screen.Get<TextView>("tv_on_line").Text;

        static InterpreterCallerStateEnum State => IoCHelper.Resolve<IInterpreterCallStateManager>().State;

        void OnDemandTab()
        {
            _app.SignIn("anna@example.com");
            // The tab is disabled until Home finishes loading, so the test waits for it to be
            // enabled before tapping.
            PhoneApp.Until(() => Screen.Find("On demand") is TextView tab && tab.Enabled);
            Tap("On demand");
            PhoneApp.Shown<TextView>("tv_on_line");
        }

        void Online()
        {
            OnDemandTab();
            // The button toggles, so it is tapped only when the server shows the interpreter as
            // not ForceOnline.
            if (!Locked(d => d.UserById(Anna).ForceOnline))
                Tap("btn_on_off");
            PhoneApp.Until(() => State == InterpreterCallerStateEnum.Online);
        }

        async Task<Carla> Incoming(bool video)
        {
            Online();
            // Carla.Call already waits for IncomingCallScreen. This extra wait makes sure the
            // caller's name view is drawn.
            var carla = await Carla.Call(_app.Server.BaseUrl, video);
            PhoneApp.Shown<TextView>("lblInterlocutorName");
            return carla;
        }

        async Task<Carla> InCall(bool video)
        {
            var carla = await Incoming(video);
            Tap("btnAcceptCall");
            // "is A or B" accepts either call screen, depending on the video flag.
            PhoneApp.Until(() => carla.Has(CallFlow.CallConnected) && AndroidHost.Current is InterpreterVoiceCallScreen or InterpreterVideoCallScreen);
            return carla;
        }

        static async Task Hangup(Carla carla)
        {
            await carla.Hangup();
            DismissRating();
        }

        /// <summary>Finds and taps in one step on the UI thread: a dialog is shown again as the screen under it resumes.</summary>
        static void TapWhenShown(string key, Type screen = null) => PhoneApp.Until(() =>
        {
            // Retries until the expected screen is current and the view exists and is enabled.
            // When no screen type is given, it defaults to Home.
            if (!(screen ?? typeof(InterpreterHomeScreen)).IsInstanceOfType(AndroidHost.Current) || !(Screen.Find(key) is View view) || !view.Enabled)
                return false;
            AndroidHost.Tap(view);
            return true;
        });

        static void DismissRating()
        {
            TapWhenShown("Dismiss");
            // Waits for the rating dialog to close, so the next step does not tap under it.
            PhoneApp.Until(() => Screen.Dialog == null);
        }

        T Locked<T>(Func<Store, T> read)
        {
            lock (_app.Server.Data.Sync)
                return read(_app.Server.Data);
        }

        /// <summary>
        /// Single throws if the server has no call, or more than one call, with the client's
        /// current id.
        /// </summary>
        T OfCall<T>(Carla carla, Func<Call, T> read) => Locked(d => read(d.Calls.Single(c => c.Id == carla.CallId)));

        /// <summary>carla's client app as TORRINOR.Mobile.Domain's ClientCallService drives it: clientHub, GoOnline, then MakeCall.</summary>
        sealed class Carla : IAsyncDisposable
        {
            /// <summary>
            /// Every changeState the server pushes, as its path and the call id. A bag, because the
            /// handler runs on hub threads.
            /// </summary>
            readonly ConcurrentBag<(int Path, int CallId)> _states = new();
            HubConnection _hub;
            string _url, _token;

            public int CallId { get; private set; }

            /// <summary>
            /// Compares against the current CallId, so paths recorded for earlier calls do not
            /// match.
            /// </summary>
            public bool Has(int path) => _states.Contains((path, CallId));

            static HubConnection Hub(string url, string token) =>
                new HubConnectionBuilder().WithUrl(url, o => o.AccessTokenProvider = () => Task.FromResult(token)).AddNewtonsoftJsonProtocol().Build();

            /// <summary>A device of its own: signs in over REST, connects to the hub and goes online there.</summary>
            public static async Task<HubConnection> Device(string url, string email, string password, int accountType, string hub, Carla carla = null)
            {
                using var http = new HttpClient();
                // AppInstanceId comes from the email, so each account signs in as its own app
                // instance.
                var body = new JObject { ["Email"] = email, ["Password"] = password, ["AccountTypeId"] = accountType, ["AppInstanceId"] = "test-" + email };
                var signIn = await http.PostAsync(url + "api/mobile/v1/account/signin", new StringContent(body.ToString(), Encoding.UTF8, "application/json"));
                var token = (string)JObject.Parse(await signIn.Content.ReadAsStringAsync())["Token"];
                var connection = Hub(url + hub, token);
                // Reads the path and call id from each state change. The largest call id seen
                // becomes CallId, together with the URL and token that Chat needs.
                connection.On<JObject>("changeState", s =>
                {
                    var callId = (int)s["CallInfo"]["CallId"];
                    carla?._states.Add(((int)s["PathName"], callId));
                    if (carla != null && callId > carla.CallId)
                        (carla.CallId, carla._url, carla._token) = (callId, url, token);
                });
                await connection.StartAsync();
                // Goes online with an empty object and two null arguments before any call is made.
                await connection.InvokeAsync<JObject>("GoOnline", new JObject(), null, null);
                return connection;
            }

            public static async Task<Carla> Call(string url, bool video)
            {
                var carla = new Carla();
                // Signs in as account type 1 on clientHub and passes this instance, so its state
                // changes are recorded.
                carla._hub = await Device(url, "carla@example.com", "Client123!", 1, "clientHub", carla);
                var call = new JObject { ["LanguageFromId"] = 1, ["LanguageToId"] = 2, ["ServiceTypeId"] = 1, ["IsVideo"] = video, ["ClientCompanyAccountId"] = 200 };
                var made = await carla._hub.InvokeAsync<JObject>("MakeCall", call);
                Assert.True((bool)made["Success"], (string)made["Error"]);
                // CallId is 0 until the first changeState arrives. The phone must also be ringing
                // before the test goes on.
                PhoneApp.Until(() => carla.CallId != 0 && AndroidHost.Current is IncomingCallScreen);
                return carla;
            }

            /// <summary>Joins the call's chat room on chatHub, as the client app does once the call is in progress.</summary>
            public async Task<HubConnection> Chat(Action<string> received)
            {
                var chat = Hub(_url + "chatHub", _token);
                chat.On("AppendNewMessage", received);
                await chat.StartAsync();
                // Joins the room named after the call id, then reports ready to chat, both as user
                // 3.
                await chat.InvokeAsync("JoinChatRoom", new JObject { ["RoomName"] = CallId, ["UserAccountId"] = 3 });
                await chat.InvokeAsync("SendReadyToChat", CallId, 3);
                return chat;
            }

            /// <summary>
            /// Fails the test if the server does not report Success for the hangup.
            /// </summary>
            public async Task Hangup() => Assert.True((bool)(await _hub.InvokeAsync<JObject>("HangupCall", CallId))["Success"]);

            /// <summary>Hangs up a call a failed test left open.</summary>
            public async ValueTask DisposeAsync()
            {
                // Unlike Hangup, the result is not checked, so disposal does not assert on a call
                // that has already ended.
                await _hub.InvokeAsync<JObject>("HangupCall", CallId);
                await _hub.DisposeAsync();
            }
        }
    }
}
