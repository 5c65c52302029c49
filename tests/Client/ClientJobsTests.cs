/*
 * Tests the client app by driving its view models on the UI thread through ClientApp's static Ui,
 * Until, Tap and Dialog helpers. Server records are checked afterwards under the Data.Sync lock.
 * Interpreter sessions from _app.Interpreter answer calls as the interpreter would, and its answer
 * argument can leave a call ringing or refuse it. Tests that start a call finish with HangUp,
 * which puts the client back Online and dismisses the rating dialog, so the next test starts from
 * the same state. LastCall takes the newest server call as the one under test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using TORRINOR.Mobile.Domain.Api.Models.Call;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Forms;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.UIController.Controllers;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Models;
using TORRINOR.Mobile.UIController.Models.ClientApp;
using TORRINOR.Mobile.UIController.Models.CustomFields;
using TORRINOR.Mobile.UIController.Models.Dialogs;
using TORRINOR.Server;
using Xunit;
using static TORRINOR.Examples.ClientContainer;
using static TORRINOR.ClientTests.ClientApp;

namespace TORRINOR.ClientTests
{
    /// <summary>The client app's jobs, driven through its view models against the stand-in server.</summary>
    [Collection("client")]
    public class ClientJobsTests
    {
        /// <summary>
        /// Fixture shared across the "client" collection, so the home view models and server data
        /// carry over between tests.
        /// </summary>
        readonly ClientApp _app;

        public ClientJobsTests(ClientApp app) => _app = app;

        /// <summary>
        /// Resolved on each access from the IoC container rather than cached.
        /// </summary>
        static IClientCallStateManager Calls => IoCHelper.Resolve<IClientCallStateManager>();

        /// <summary>
        /// Passes the state name as what, which Until uses to describe what it waited for.
        /// </summary>
        static void InState(ClientCallerStateEnum state) => Until(() => Calls.State == state, what: state.ToString());

        Call LastCall()
        {
            // Returns the last entry in Calls, which each test takes to be the call it just made.
            lock (_app.Server.Data.Sync)
                return _app.Server.Data.Calls.Last();
        }

        /// <summary>Hangs up the call in progress and dismisses the rating that follows.</summary>
        static async Task HangUp()
        {
            // Hangs up on the UI thread, waits for Online, and then closes the rating dialog that
            // a finished call brings up.
            await Ui(() => IoCHelper.Resolve<IClientCallService>().HangupCall());
            InState(ClientCallerStateEnum.Online);
            Tap(CallRateDialogModel.ID, CallRateDialogModel.DismissButtonId);
            Until(() => Dialog(CallRateDialogModel.ID) == null);
        }

        /// <summary>A quick-dial call that the interpreter takes, and the call screen's view model.</summary>
        async Task<ClientCallProcessViewModel> CallInProgress()
        {
            // Quick-dials the first preset with no gender preference as an audio call. The false
            // argument is the video flag.
            Assert.True(await Ui(() => _app.Home.QuickDialViewModel.TryMakeCall(_app.Home.QuickDialViewModel.Dials[0].Info, GenderToCallEnum.NoPreference, false)));
            InState(ClientCallerStateEnum.InProgress);
            // The call screen's view model is created only after the call is InProgress, and on
            // the UI thread.
            return Ui(() => ModelFactory.Create<ClientCallProcessViewModel>());
        }

        /// <summary>The error dialog's text, closed with OK.</summary>
        static string ErrorShown()
        {
            Until(() => Dialog(ValidationErrorDialogModel.ID) != null);
            // The message is read before OK is tapped, because tapping closes the dialog.
            var message = Dialog(ValidationErrorDialogModel.ID).Message;
            Tap(ValidationErrorDialogModel.ID, ValidationErrorDialogModel.OkButtonId);
            return message;
        }

        [Fact]
        public async Task QuickDialCallsAnInterpreterWithTheChosenPreset()
        {
            // Disposing the session at the end of the test takes the interpreter offline again.
            await using var anna = _app.Interpreter("anna@example.com");
            var quickDial = _app.Home.QuickDialViewModel;
            await Ui(() => quickDial.Load());
            Assert.Equal(new[] { "Spanish", "French" }, quickDial.DialsOfSelectedCompanyAccount().Select(d => d.Text));

            // Not awaited: TryMakeCall opens the quick dial dialog and waits for a choice, which
            // the tap below provides.
            Ui(() => quickDial.TryMakeCall(quickDial.Dials[1]));
            Until(() => Dialog(QuickDialDialogModel.ID) != null);
            // The video choice is hidden for this preset, so only audio is offered.
            Assert.False(Dialog(QuickDialDialogModel.ID).FindButton(QuickDialDialogModel.VideoButtonId).Visible);
            Tap(QuickDialDialogModel.ID, QuickDialDialogModel.AudioButtonId);

            InState(ClientCallerStateEnum.InProgress);
            var call = LastCall();
            // Checks the server's languages, service type, company account, and chosen
            // interpreter, and that the call is not video.
            Assert.Equal((1, 3, 3, 200, 1, false), (call.LanguageFromId, call.LanguageToId, call.ServiceTypeId, call.CompanyAccountId, call.InterpreterUserId, call.IsVideo));
            await HangUp();
        }

        [Fact]
        public async Task OnDemandCallTakesTheChosenSettingsAndTheCheckedPreCallForm()
        {
            await using var anna = _app.Interpreter("anna@example.com");
            var onDemand = _app.Home.OnDemandCallViewModel;
            await Ui(() => onDemand.Load());
            Ui(() =>
            {
                onDemand.IsVideo = true;
                onDemand.Language = onDemand.GetLanguages().Single(l => l.Language.EnglishName == "Spanish");
                onDemand.ServiceType = onDemand.GetServiceTypes().Single(s => s.ServiceType.Name == "General");
                onDemand.GenderToCall = onDemand.GetGenders().Single(g => g.GenderToCall == GenderToCallEnum.FemaleOnly);
            });
            var form = await Ui(() => onDemand.LoadPrecallForm());
            Assert.Equal(("English > Spanish", CallTypeEnum.Video), (form.LanguagesFormated, form.CallType));

            // The form has unanswered mandatory questions, so the first submit is refused and an
            // error dialog is shown.
            Assert.False(await Ui(() => form.TrySubmitAndMakeCall()));
            Assert.Contains("mandatory questions", ErrorShown());
            Ui(() =>
            {
                ((TextBoxFieldModel)form.CustomFields[0]).Value = "Ana Lopez";
                ((SelectListFieldModel)form.CustomFields[1]).SetSelectedValue(2);
            });
            Assert.True(await Ui(() => form.TrySubmitAndMakeCall()));

            InState(ClientCallerStateEnum.InProgress);
            var call = LastCall();
            Assert.Equal((2, 3, true, 2, 1), (call.LanguageToId, call.ServiceTypeId, call.IsVideo, call.GenderId, call.InterpreterUserId));
            // FieldData holds string values, so the selected value 2 appears as "2".
            Assert.Equal(new[] { "Ana Lopez", "2" }, call.FieldData.Take(2).Select(f => (string)Json.P(f, "Value")));
            await HangUp();
        }

        [Fact]
        public async Task RedialCallsTheLastInterpreterAgainWithThePreviousAnswers()
        {
            await using var anna = _app.Interpreter("anna@example.com");
            var onDemand = _app.Home.OnDemandCallViewModel;
            await Ui(() => onDemand.Load());
            // Makes a call directly, with an answer to field 1, so the redial later has previous
            // answers to fill in.
            await Ui(() => Calls.MakeCall(new CallConnectionParametersModel
            {
                LanguageFromId = 1, LanguageToId = 2, ServiceTypeId = 1, GenderToCall = GenderToCallEnum.NoPreference, ClientCompanyAccountId = 200,
                FieldData = new List<FieldDataModel> { new FieldDataModel { FieldId = 1, Value = "Ana Lopez" } }
            }));
            InState(ClientCallerStateEnum.InProgress);
            await HangUp();
            // The redial offer appears only after the finished call is known to the view model, so
            // the test polls for it.
            Until(() => onDemand.RedialName == "Anna Novak", what: "redial offer");

            // With isRedial set, the form is filled with the previous answers, as the next
            // assertion checks.
            var form = await Ui(() => onDemand.LoadPrecallForm(isRedial: true));
            Assert.Equal("Ana Lopez", ((TextBoxFieldModel)form.CustomFields[0]).Value);
            Assert.True(await Ui(() => form.TrySubmitAndMakeCall()));

            InState(ClientCallerStateEnum.InProgress);
            var call = LastCall();
            Assert.Equal((true, 1, 2, 1), (call.IsRedial, call.LanguageFromId, call.LanguageToId, call.InterpreterUserId));
            await HangUp();
        }

        [Fact]
        public async Task AScheduledCallBeginsOnceBothSidesHaveJoined()
        {
            await using var anna = _app.Interpreter("anna@example.com");
            // Moves appointment 5007 to start in five minutes and last an hour, so it can be
            // joined now.
            lock (_app.Server.Data.Sync)
            {
                var video = _app.Server.Data.AppointmentById(5007);
                (video.StartTime, video.EndTime) = (System.DateTime.UtcNow.AddMinutes(5), System.DateTime.UtcNow.AddMinutes(65));
            }
            var scheduled = _app.Home.ScheduledAppointmentsViewModel;
            await Ui(() => scheduled.LoadFromServer());
            Assert.Equal(5007, scheduled.NextScheduledCallModel.AppointmentId);
            Assert.True(scheduled.CanJoinCall);
            // The client joins first. The interpreter's side then joins over the REST endpoint
            // with its bearer token.
            await Ui(() => scheduled.JoinOrLeaveScheduledCall());
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _app.Token("anna@example.com"));
                (await http.GetAsync(_app.Server.BaseUrl + "api/mobile/v1/scheduled-call/join/5007")).EnsureSuccessStatusCode();
            }
            // CanBeginCall turns true only once both sides have joined. Home must still show the
            // scheduled view model at that point.
            Until(() => scheduled.CanBeginCall, what: "both joined");
            Assert.Same(scheduled, _app.Home.CurrentViewModel);

            await Ui(() => scheduled.TryMakeScheduledCall());

            InState(ClientCallerStateEnum.InProgress);
            var call = LastCall();
            Assert.Equal((5007, true, true, 1), (call.AppointmentId, call.IsScheduled, call.IsVideo, call.InterpreterUserId));
            await HangUp();
        }

        [Fact]
        public async Task InACallTheClientRollsARingingVideoCallOverHangsUpAndRates()
        {
            // With answer null, this interpreter never answers. The second interpreter is switched
            // on for the rollover and switched back in finally.
            await using var anna = _app.Interpreter("anna@example.com", answer: null);
            await using var ben = _app.Interpreter("ben@example.com");
            await ben.InvokeAsync<object>("SwitchEnabled");
            try
            {
                Assert.True(await Ui(() => _app.Home.QuickDialViewModel.TryMakeCall(_app.Home.QuickDialViewModel.Dials[0].Info, GenderToCallEnum.NoPreference, true)));
                // Stays in Searching because the first interpreter does not answer.
                InState(ClientCallerStateEnum.Searching);
                var screen = Ui(() => ModelFactory.Create<ClientCallProcessViewModel>());
                Assert.Equal("Searching for an interpreter...", screen.SearchTextFormated);

                // The rollover moves the ringing call to the second interpreter. The server then
                // records it as not video.
                await Ui(() => screen.RolloverVideoCall());
                InState(ClientCallerStateEnum.InProgress);
                Assert.Equal(("Ben Okafor", true), (screen.InterlocutorFullName, screen.InProgress));
                Assert.Equal((2, false), (LastCall().InterpreterUserId, LastCall().IsVideo));

                Ui(() => screen.FinishCallWithConfirmation());
                // The confirmation dialog is found by its string id,
                // "FinishCallWithConfirmationDialogId".
                Tap("FinishCallWithConfirmationDialogId", ConfirmationDialogModel.ConfirmButtonId);
                InState(ClientCallerStateEnum.Online);
                Until(() => Dialog(CallRateDialogModel.ID) != null);
                var rating = (CallRateDialogModel)Dialog(CallRateDialogModel.ID);
                // Sets both ratings to 4 before Rate is tapped. The server's PeerRate is checked
                // below.
                Ui(() => rating.CallQuality = rating.Rating = 4);
                Tap(CallRateDialogModel.ID, CallRateDialogModel.RateButtonId);
                Until(() => LastCall().ClientRating != null, what: "rating");
                Assert.Equal(4, (int)LastCall().ClientRating["PeerRate"]);
            }
            finally
            {
                await ben.InvokeAsync<object>("SwitchEnabled");
            }
        }

        [Fact]
        public async Task TheClientEditsTheProfileAndABlankNameIsNotSent()
        {
            var settings = Ui(() => ModelFactory.Create<ClientSettingsViewModel>());
            await Ui(() => settings.Load());
            Assert.Equal(("Carla", "English"), (settings.FirstName, settings.NativeLanguageItemModel.Text));

            // A whitespace name counts as blank. It is rejected before anything is sent, and the
            // message stays in the validation container.
            Ui(() => settings.FirstName = " ");
            await Ui(() => settings.SaveAccountInfo());
            Assert.Contains("First Name is required.", IoCHelper.Resolve<IValidationContainer>().GetMessages().Select(m => m.Message));
            // Clears the validation messages so later checks do not see this one.
            IoCHelper.Resolve<IValidationContainer>().Clear();

            Ui(() =>
            {
                settings.FirstName = "Carlota";
                settings.DefaultServiceLevelItemModel = settings.GetServiceTypes().Single(s => s.ServiceType.Name == "General");
            });
            await Ui(() => settings.SaveAccountInfo());

            lock (_app.Server.Data.Sync)
            {
                var carla = _app.Server.Data.Users.Single(u => u.Email == Email);
                // Choosing the General service type stores 3 as the user's default on the server.
                Assert.Equal(("Carlota", 3), (carla.FirstName, carla.DefaultServiceTypeId));
            }
            Assert.Equal("Carlota", settings.FirstName);
            // Destroys the settings view model, since this test created it itself.
            Ui(() => settings.Destroy());
        }

        [Fact]
        public async Task ACallThatFailsIsRefusedOrIsCancelledWhileRingingEndsBackOnline()
        {
            var spanish = _app.Home.QuickDialViewModel.Dials[0].Info;
            Task<bool> Call() => Ui(() => _app.Home.QuickDialViewModel.TryMakeCall(spanish, GenderToCallEnum.NoPreference, false));
            // No interpreter session is open yet, so the call is refused at once with an error
            // dialog.
            Assert.False(await Call());
            InState(ClientCallerStateEnum.Online);
            Assert.Contains("No interpreters are available", ErrorShown());

            // This session never answers. The client hangs up while Searching, and the session
            // closes at the end of the block.
            await using (var ringing = _app.Interpreter("anna@example.com", answer: null))
            {
                Assert.True(await Call());
                InState(ClientCallerStateEnum.Searching);
                await Ui(() => IoCHelper.Resolve<IClientCallService>().HangupCall());
                InState(ClientCallerStateEnum.Online);
            }
            var cancelled = LastCall();
            // A call cancelled while ringing is recorded as failed.
            Assert.True(cancelled.IsFailed);
            // This session refuses the call, so a new failed call must appear and the client must
            // return to Online.
            await using var refusing = _app.Interpreter("anna@example.com", answer: "RefuseCall");
            Assert.True(await Call());
            // Compares against the cancelled call so the poll waits for a newer call, not the
            // earlier failure.
            Until(() => LastCall() != cancelled && LastCall().IsFailed, what: "refused");
            InState(ClientCallerStateEnum.Online);
        }

        [Fact]
        public async Task InACallTheClientChatsWithTheInterpreter()
        {
            await using var anna = _app.Interpreter("anna@example.com");
            var screen = await CallInProgress();
            var callId = LastCall().Id;
            // The interpreter's chat connection joins the room named after the call id. The
            // client's chat becomes ready only after that.
            await using var annaChat = new HubConnectionBuilder()
                .WithUrl(_app.Server.BaseUrl + "chatHub", o => o.AccessTokenProvider = () => Task.FromResult(_app.Token("anna@example.com")))
                .AddNewtonsoftJsonProtocol().Build();
            await annaChat.StartAsync();
            await annaChat.InvokeAsync("JoinChatRoom", new JObject { ["RoomName"] = callId });
            Until(() => screen.IsChatReady, what: "chat");

            Ui(() => screen.MessageToBeSent = " ");
            // A whitespace-only message is refused and not sent.
            Assert.False(await Ui(() => screen.SendChatMessageAsync()));
            Ui(() => screen.MessageToBeSent = "Hola");
            Assert.True(await Ui(() => screen.SendChatMessageAsync()));
            lock (_app.Server.Data.Sync)
                Assert.Equal("Hola", (string)LastCall().Chat.Single()["Text"]);

            // The interpreter sends as user Id 1. The client's screen should then list both
            // messages in order.
            await annaChat.InvokeAsync<JObject>("Send", callId, new JObject { ["User"] = new JObject { ["Id"] = 1 }, ["Text"] = "Buenos dias" }.ToString());
            Until(() => screen.ChatMessages.Count == 2, what: "reply");
            Assert.Equal(new[] { (screen.UserId, "Hola"), (1, "Buenos dias") }, screen.ChatMessages.Select(m => (m.UserId.Value, m.Text)));
            await HangUp();
        }

        [Fact]
        public async Task InACallTheClientAddsAThirdPartyMutesAndRemovesIt()
        {
            await using var anna = _app.Interpreter("anna@example.com");
            var screen = await CallInProgress();
            var removed = new TaskCompletionSource<string>();
            // TrySetResult keeps only the first removal message, even if the event fires again.
            screen.ThirdPartyParticipantRemoved += (s, e) => removed.TrySetResult(e.notification.Message);

            // Dials the formatted number. The server stores it as +12025550123, as checked below.
            Assert.True(await Ui(() => screen.ShareCallViewModel.Dial("+1 202-555-0123")));
            Until(() => screen.ThirdPartyParticipant()?.StatusId == ThirdPartyDialStatusEnum.Connected, what: "participant");
            var participant = screen.ThirdPartyParticipant();
            Assert.True(await Ui(() => screen.MuteThirdPartyAsync(true, participant.ParticipantId)));
            lock (_app.Server.Data.Sync)
                Assert.Equal(("+12025550123", true), (LastCall().Participants.Single().Number, LastCall().Participants.Single().IsMuted));

            Assert.True(await Ui(() => screen.HangUpThirdPartyAsync(participant.ParticipantId)));
            // Waits up to fifteen seconds for the removal notification and checks its text.
            Assert.Equal("The moderator has removed user +12025550123.", await removed.Task.WaitAsync(System.TimeSpan.FromSeconds(15)));
            Assert.Empty(screen.ThirdPartyParticipants());
            await HangUp();
        }

        [Fact]
        public async Task InACallTheClientSharesTheServersJoinLink()
        {
            await using var anna = _app.Interpreter("anna@example.com");
            var screen = await CallInProgress();
            // The shared link is the server's join path with "M" and the call id.
            Assert.Equal(_app.Server.BaseUrl + "join/M" + LastCall().Id, await Ui(() => screen.ShareCallViewModel.ShareLink()));
            await HangUp();
        }
    }
}
