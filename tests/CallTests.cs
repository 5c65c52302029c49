using System;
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
    [Collection("phone")]
    public class CallTests : IDisposable
    {
        const int Anna = 1, JoinableScheduledCall = 5007;
        readonly PhoneApp _app;

        /// <summary>anna's scheduled call 5007 is joinable from the start, and while it is, Home holds her on the Scheduled
        /// tab with the others disabled; each test moves it a day on and back again at the end.</summary>
        public CallTests(PhoneApp app)
        {
            _app = app;
            MoveScheduledCall(TimeSpan.FromDays(1));
        }

        public void Dispose() => MoveScheduledCall(TimeSpan.FromDays(-1));

        void MoveScheduledCall(TimeSpan by)
        {
            Locked(d =>
            {
                var a = d.AppointmentById(JoinableScheduledCall);
                (a.StartTime, a.EndTime) = (a.StartTime + by, a.EndTime + by);
                return a;
            });
            _app.Server.UpdateData(Anna, 5).Wait();
        }

        [Fact]
        public void GoingOfflineAndOnlineOnTheOnDemandTabIsWhatTheServerSees()
        {
            OnDemandTab();
            PhoneApp.Until(() => Screen.Get<TextView>("tv_on_line").Text == "Online");

            AndroidHost.Tap(Screen.Get<View>("btn_on_off"));
            PhoneApp.Until(() => Screen.Get<TextView>("tv_on_line").Text == "Offline");
            Assert.False(Locked(d => d.UserById(Anna).ForceOnline));

            AndroidHost.Tap(Screen.Get<View>("btn_on_off"));
            PhoneApp.Until(() => Screen.Get<TextView>("tv_on_line").Text == "Online");
            Assert.True(Locked(d => d.UserById(Anna).ForceOnline));
        }

        [Fact]
        public async Task AnIncomingCallShowsTheCallerAndAcceptingItOpensTheVoiceCallOnBothSides()
        {
            await using var carla = await Incoming(video: false);
            Assert.Equal("Carla Diaz", Screen.Get<TextView>("lblInterlocutorName").Text);
            Assert.Equal("English > Spanish", Screen.Get<TextView>("lblLanguages").Text);
            Assert.Equal("Medical", Screen.Get<TextView>("lblServiceType").Text);

            Accept(carla);

            Assert.IsType<InterpreterVoiceCallScreen>(AndroidHost.Current);
            Assert.Equal(CallPhase.Connected, Locked(d => d.Calls.Single(c => c.Id == carla.CallId).Phase));
            await carla.Hangup();
            DismissRating();
        }

        [Fact]
        public async Task DecliningAnIncomingCallRefusesItAndLeavesTheInterpreterOnline()
        {
            await using var carla = await Incoming(video: false);

            AndroidHost.Back();

            PhoneApp.Until(() => AndroidHost.Current is InterpreterHomeScreen && State == InterpreterCallerStateEnum.Online);
            Assert.True(Locked(d => d.Calls.Single(c => c.Id == carla.CallId) is { Phase: CallPhase.Ended, IsFailed: true, TimeConnected: null }));
        }

        [Fact]
        public async Task AVoiceCallMutesSwitchesToSpeakerAndHangsUpAfterConfirmingOnBothSides()
        {
            await using var carla = await Incoming(video: false);
            Accept(carla);
            var screen = (InterpreterVoiceCallScreen)AndroidHost.Current;

            AndroidHost.Tap(PhoneApp.Shown<CheckBox>("cb_mute"));
            AndroidHost.Tap(Screen.Get<CheckBox>("cb_speaker"));
            Assert.True(screen.TwilioVoiceService.Muted);
            Assert.True(screen.TwilioVoiceService.SpeakerphoneOn);

            AndroidHost.Tap(Screen.Get<View>("btn_cancel_call"));
            Assert.Contains("Are you sure", Screen.Describe());
            AndroidHost.Tap(Screen.Get<Button>("End Call"));

            PhoneApp.Until(() => carla.Has(CallFlow.CallCompletedSuccessfully) && AndroidHost.Current is InterpreterHomeScreen);
            Assert.Equal(CallPhase.Ended, Locked(d => d.Calls.Single(c => c.Id == carla.CallId).Phase));
            DismissRating();
        }

        [Fact]
        public async Task AVideoCallJoinsTheRoomBeginsVideoMutesFlipsTheCameraAndEnds()
        {
            await using var carla = await Incoming(video: true);
            Accept(carla);
            PhoneApp.Until(() => AndroidHost.Services.OfType<TwilioVideoService>().SingleOrDefault()?.CurrentRoom?.Name == "room-" + carla.CallId);
            var video = AndroidHost.Services.OfType<TwilioVideoService>().Single();

            AndroidHost.Tap(PhoneApp.Shown<Button>("beginVideo_btn_beginVideo"));
            var audio = video.CurrentRoom.LocalParticipant.LocalAudioTracks.Single().LocalAudioTrack;
            Assert.True(audio.IsEnabled);
            Assert.Single(video.CurrentRoom.LocalParticipant.LocalVideoTracks);
            var camera = video.VideoCapturer.Source;

            AndroidHost.Tap(Screen.Get<View>("fab_call_video_participant_mute"));
            AndroidHost.Tap(Screen.Get<View>("fabFlip"));
            Assert.False(audio.IsEnabled);
            Assert.NotEqual(camera, video.VideoCapturer.Source);

            AndroidHost.Tap(Screen.Get<View>("fabEndCall"));
            AndroidHost.Tap(Screen.Get<Button>("End Call"));
            PhoneApp.Until(() => carla.Has(CallFlow.CallCompletedSuccessfully) && AndroidHost.Current is InterpreterHomeScreen);
            Assert.Null(video.CurrentRoom);
            DismissRating();
        }

        [Fact]
        public async Task ChatDuringACallReachesTheClientAndShowsHerReply()
        {
            await using var carla = await Incoming(video: false);
            Accept(carla);
            var received = new System.Collections.Concurrent.ConcurrentQueue<string>();
            await using var chat = await carla.Chat(received.Enqueue);

            AndroidHost.Tap(PhoneApp.Shown<View>("lyt_chat"));
            AndroidHost.Type(PhoneApp.Shown<EditText>("etReply"), "Hello, I am your interpreter.");
            AndroidHost.Tap(Screen.Get<View>("btnSend"));
            PhoneApp.Until(() => received.Any(m => m.Contains("Hello, I am your interpreter.")));

            await chat.InvokeAsync<JObject>("Send", carla.CallId, new JObject { ["User"] = new JObject { ["Id"] = 3 }, ["Text"] = "Gracias", ["SentTime"] = DateTime.UtcNow }.ToString());
            PhoneApp.Until(() => Screen.Find("Gracias") != null);
            Assert.Equal(2, Locked(d => d.Calls.Single(c => c.Id == carla.CallId).Chat.Count));

            await carla.Hangup();
            DismissRating();
        }

        [Fact]
        public async Task AThirdPartyDialledByPhoneJoinsTheCallAndIsMutedThenRemoved()
        {
            await using var carla = await Incoming(video: false);
            Accept(carla);

            AndroidHost.Tap(PhoneApp.Shown<View>("btn_add"));
            AndroidHost.Tap(PhoneApp.Shown<View>("🇺🇸"));
            foreach (var key in new[] { "Two", "Zero", "Two", "Five", "Five", "Five", "Zero", "One", "Two", "Three" })
                AndroidHost.Tap(Screen.Get<View>("btnDial" + key));
            Assert.Equal("+1 202-555-0123", Screen.Get<TextView>("lblPhoneNumber").Text);
            AndroidHost.Tap(Screen.Get<View>("btnCall"));

            PhoneApp.Until(() => Screen.Dialog == null && Screen.Find("+12025550123") != null);
            Participant Dialled() => Locked(d => d.Calls.Single(c => c.Id == carla.CallId).Participants.Single());
            Assert.Equal(4, Dialled().StatusId);
            AndroidHost.Tap(PhoneApp.Shown<View>("mute"));
            PhoneApp.Until(() => Dialled().IsMuted);
            AndroidHost.Tap(Screen.Get<View>("hangup"));
            PhoneApp.Until(() => Screen.Find("+12025550123") == null && !Dialled().IsActive);

            await carla.Hangup();
            DismissRating();
        }

        [Fact]
        public async Task SharingAVideoCallSendsTheServersJoinLinkByLinkAndByEmail()
        {
            await using var carla = await Incoming(video: true);
            Accept(carla);

            AndroidHost.Tap(PhoneApp.Shown<View>("fab_call_video_participant_add"));
            AndroidHost.Tap(PhoneApp.Shown<View>("btnShareCallShareLinkToCall"));
            PhoneApp.Until(() => AndroidHost.Opened.Any(o => o.EndsWith(_app.Server.BaseUrl + "join/M" + carla.CallId)));
            AndroidHost.Tap(Screen.Get<View>("btnShareCallShareByEmail"));
            PhoneApp.Until(() => AndroidHost.Opened.Any(o => o.Contains("Meeting ID: M" + carla.CallId) && o.Contains("Join Carla's Meeting")));

            AndroidHost.Back();
            await carla.Hangup();
            DismissRating();
        }

        [Fact]
        public async Task AGuestAskingToJoinAVideoCallIsAdmittedOrRejected()
        {
            await using var carla = await Incoming(video: true);
            Accept(carla);

            var admitted = await _app.Server.RequestThirdPartyJoin(carla.CallId, "Dr. Ruiz");
            Assert.Equal("Dr. Ruiz would like to join.", PhoneApp.Shown<TextView>("information").Text);
            AndroidHost.Tap(Screen.Get<View>("admit"));
            PhoneApp.Until(() => Screen.Find("information") == null);
            var rejected = await _app.Server.RequestThirdPartyJoin(carla.CallId, "Unknown caller");
            PhoneApp.Until(() => Screen.Find("Unknown caller would like to join.") != null);
            AndroidHost.Tap(Screen.Get<View>("remove"));
            PhoneApp.Until(() => Screen.Find("information") == null);

            var guests = Locked(d => d.Calls.Single(c => c.Id == carla.CallId).Participants.ToDictionary(p => p.ParticipantId, p => p.StatusId));
            Assert.Equal(4, guests[admitted]);
            Assert.Equal(8, guests[rejected]);
            await carla.Hangup();
            DismissRating();
        }

        [Fact]
        public async Task RatingAFinishedCallKeepsTheRatingOnTheServer()
        {
            await using var carla = await Incoming(video: false);
            Accept(carla);
            await carla.Hangup();

            PhoneApp.Shown<Button>("Rate");
            var stars = Screen.Views.Where(v => AndroidHost.IdName(v.Id) == "iv_star_4" || AndroidHost.IdName(v.Id) == "iv_star_5").ToList();
            AndroidHost.Tap(stars[0]);
            AndroidHost.Tap(stars[3]);
            AndroidHost.Tap(Screen.Get<Button>("Rate"));

            PhoneApp.Until(() => Screen.Dialog == null);
            var rating = Locked(d => d.Calls.Single(c => c.Id == carla.CallId).InterpreterRating);
            Assert.Equal(4, (int)rating["CallQuality"]);
            Assert.Equal(5, (int)rating["PeerRate"]);
        }

        [Fact]
        public async Task ACallTakenOnAnotherDeviceShowsAsSuchAndCanBeEndedFromThisOne()
        {
            Online();
            await using var tablet = await SignedInHub(_app.Server.BaseUrl, "anna@example.com", PhoneApp.Password, 2, "interpreterHub");
            await tablet.InvokeAsync<JObject>("GoOnline", new JObject(), null, null);
            await using var carla = await Carla.Call(_app.Server.BaseUrl, video: false);
            PhoneApp.Until(() => AndroidHost.Current is IncomingCallScreen);

            Assert.True((bool)(await tablet.InvokeAsync<JObject>("PickCall", carla.CallId))["Success"]);
            PhoneApp.Until(() => AndroidHost.Current is InterpreterConnectedOnAnotherDeviceScreen);
            Assert.Equal("Carla Diaz", PhoneApp.Shown<TextView>("lblInterlocutorName").Text);

            AndroidHost.Back();
            AndroidHost.Tap(Screen.Get<Button>("End Call"));
            PhoneApp.Until(() => carla.Has(CallFlow.CallCompletedSuccessfully) && AndroidHost.Current is InterpreterHomeScreen);
            DismissRating();
        }

        // ---- helpers

        /// <summary>Signs anna in and opens the On demand tab, with her scheduled call moved out of its join window.</summary>
        void OnDemandTab()
        {
            _app.SignIn("anna@example.com");
            PhoneApp.Until(() => Screen.Find("On demand") is TextView tab && tab.Enabled);
            AndroidHost.Tap(Screen.Get<View>("On demand"));
            PhoneApp.Shown<TextView>("tv_on_line");
        }

        /// <summary>On the On demand tab with anna online (going online if she isn't), ready for calls.</summary>
        void Online()
        {
            OnDemandTab();
            if (!Locked(d => d.UserById(Anna).ForceOnline))
                AndroidHost.Tap(Screen.Get<View>("btn_on_off"));
            PhoneApp.Until(() => State == InterpreterCallerStateEnum.Online);
        }

        /// <summary>Signs in over REST as a device of its own and returns the token.</summary>
        static async Task<string> SignIn(string baseUrl, string email, string password, int accountType)
        {
            using var http = new HttpClient();
            var body = new JObject { ["Email"] = email, ["Password"] = password, ["AccountTypeId"] = accountType, ["AppInstanceId"] = "test-" + email };
            var signIn = await http.PostAsync(baseUrl + "api/mobile/v1/account/signin", new StringContent(body.ToString(), Encoding.UTF8, "application/json"));
            return (string)JObject.Parse(await signIn.Content.ReadAsStringAsync())["Token"];
        }

        static HubConnection Hub(string url, string token)
            => new HubConnectionBuilder().WithUrl(url, o => o.AccessTokenProvider = () => Task.FromResult(token)).AddNewtonsoftJsonProtocol().Build();

        /// <summary>Another device of the user, connected to the hub.</summary>
        static async Task<HubConnection> SignedInHub(string baseUrl, string email, string password, int accountType, string hub)
        {
            var connection = Hub(baseUrl + hub, await SignIn(baseUrl, email, password, accountType));
            await connection.StartAsync();
            return connection;
        }

        /// <summary>carla's client app as 003's ClientCallService drives it: clientHub, GoOnline, then MakeCall.</summary>
        sealed class Carla : IAsyncDisposable
        {
            readonly HubConnection _hub;
            readonly System.Collections.Generic.List<JObject> _states = new System.Collections.Generic.List<JObject>();

            readonly string _baseUrl, _token;

            Carla(HubConnection hub, string baseUrl, string token) => (_hub, _baseUrl, _token) = (hub, baseUrl, token);

            public int CallId { get; private set; }

            public bool Has(int path)
            {
                lock (_states)
                    return _states.Any(s => (int)s["PathName"] == path && (int)s["CallInfo"]["CallId"] == CallId);
            }

            public static async Task<Carla> Call(string baseUrl, bool video)
            {
                var token = await SignIn(baseUrl, "carla@example.com", "Client123!", 1);
                var carla = new Carla(Hub(baseUrl + "clientHub", token), baseUrl, token);
                var hub = carla._hub;
                hub.On<JObject>("changeState", s =>
                {
                    lock (carla._states)
                        carla._states.Add(s);
                    carla.CallId = Math.Max(carla.CallId, (int)s["CallInfo"]["CallId"]);
                });
                await hub.StartAsync();
                await hub.InvokeAsync<JObject>("GoOnline", new JObject(), null, null);
                var made = await hub.InvokeAsync<JObject>("MakeCall", new JObject
                {
                    ["LanguageFromId"] = 1, ["LanguageToId"] = 2, ["ServiceTypeId"] = 1, ["IsVideo"] = video, ["ClientCompanyAccountId"] = 200
                });
                Assert.True((bool)made["Success"], (string)made["Error"]);
                PhoneApp.Until(() => carla.CallId != 0);
                return carla;
            }


            /// <summary>Joins the call's chat room on chatHub, as the client app does once the call is in progress.</summary>
            public async Task<HubConnection> Chat(Action<string> received)
            {
                var chat = Hub(_baseUrl + "chatHub", _token);
                chat.On("AppendNewMessage", received);
                await chat.StartAsync();
                await chat.InvokeAsync("JoinChatRoom", new JObject { ["RoomName"] = CallId, ["UserAccountId"] = 3 });
                await chat.InvokeAsync("SendReadyToChat", CallId, 3);
                return chat;
            }

            public async Task Hangup() => Assert.True((bool)(await _hub.InvokeAsync<JObject>("HangupCall", CallId))["Success"]);

            /// <summary>Hangs up a call that a failed test left open, then leaves.</summary>
            public async ValueTask DisposeAsync()
            {
                await _hub.InvokeAsync<JObject>("HangupCall", CallId);
                await _hub.DisposeAsync();
            }
        }

        static InterpreterCallerStateEnum State => IoCHelper.Resolve<IInterpreterCallStateManager>().State;

        /// <summary>anna online and carla calling her: the incoming call screen is up.</summary>
        async Task<Carla> Incoming(bool video)
        {
            Online();
            var carla = await Carla.Call(_app.Server.BaseUrl, video);
            PhoneApp.Until(() => AndroidHost.Current is IncomingCallScreen);
            PhoneApp.Shown<TextView>("lblInterlocutorName");
            return carla;
        }

        /// <summary>Accepts on the incoming call screen and waits until both sides are in the call.</summary>
        static void Accept(Carla carla)
        {
            AndroidHost.Tap(Screen.Get<View>("btnAcceptCall"));
            PhoneApp.Until(() => carla.Has(CallFlow.CallConnected) && (AndroidHost.Current is InterpreterVoiceCallScreen || AndroidHost.Current is InterpreterVideoCallScreen));
        }

        /// <summary>The rating dialog that follows a completed call: waits for it and dismisses it.</summary>
        static void DismissRating()
        {
            AndroidHost.Tap(PhoneApp.Shown<Button>("Dismiss"));
            PhoneApp.Until(() => Screen.Dialog == null);
        }

        T Locked<T>(Func<Store, T> read)
        {
            lock (_app.Server.Data.Sync)
                return read(_app.Server.Data);
        }
    }
}
