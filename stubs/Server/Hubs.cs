// Stand-in for the app's backend: the SignalR hubs (updatesHub, clientHub, interpreterHub, chatHub), the call
// routing between a client and an online interpreter, and the server-to-app messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;

namespace TORRINOR.Server
{
    /// <summary>Sends server-to-app messages one after another, in the order they were queued.</summary>
    public class Push
    {
        private readonly IServiceProvider _services;
        private readonly object _lock = new object();
        private Task _last = Task.CompletedTask;

        public Push(IServiceProvider services)
        {
            _services = services;
        }

        private IHubClients Clients<THub>() where THub : Hub => _services.GetRequiredService<IHubContext<THub>>().Clients;

        private void Enqueue(Func<Task> send)
        {
            lock (_lock)
                _last = _last.ContinueWith(_ => send()).Unwrap().ContinueWith(t =>
                {
                    if (t.Exception != null)
                        Console.Error.WriteLine("Push failed: " + t.Exception.GetBaseException().Message);
                });
        }

        /// <summary>Completes when every message queued so far has been handed to the connections.</summary>
        public Task Flush()
        {
            lock (_lock)
                return _last;
        }

        public void User<THub>(int userId, string method, params object[] args) where THub : Hub
            => Enqueue(() => Clients<THub>().User(userId.ToString()).SendCoreAsync(method, args));

        public void Connection<THub>(string connectionId, string method, params object[] args) where THub : Hub
            => Enqueue(() => Clients<THub>().Client(connectionId).SendCoreAsync(method, args));

        /// <summary>To the user's updatesHub connections that joined the account group.</summary>
        public void Account(int userId, string method, params object[] args)
            => Enqueue(() => Clients<UpdatesHub>().Group("account-" + userId).SendCoreAsync(method, args));
    }

    /// <summary>On-demand calls: a client's MakeCall is offered to an online, available interpreter and both sides
    /// are carried through the CallerModulePathEnum states.</summary>
    public class CallFlow
    {
        // CallerModulePathEnum values sent to the app.
        public const int Connected = 1, RestoreIncoming = 2, RestoreCalling = 3, RestoreInProgress = 4, CallIncoming = 6, CallLost = 8,
            CallRefused = 9, CallAccepted = 10, CallConnected = 12, CallCompletedSuccessfully = 14;

        private readonly Store _s;
        private readonly Push _push;

        /// <summary>Open interpreterHub / clientHub connections per user.</summary>
        public readonly Dictionary<int, HashSet<string>> InterpreterConnections = new Dictionary<int, HashSet<string>>(),
            ClientConnections = new Dictionary<int, HashSet<string>>();

        public CallFlow(Store s, Push push)
        {
            _s = s;
            _push = push;
        }

        public static object Ok() => new { Success = true, Error = (string)null };
        public static object Fail(string error) => new { Success = false, Error = error };

        public Call Active(int userId) => _s.Calls.FirstOrDefault(c => c.Phase != CallPhase.Ended && (c.ClientUserId == userId || c.InterpreterUserId == userId));

        public bool Online(int userId) => InterpreterConnections.TryGetValue(userId, out var set) && set.Count > 0;

        public bool Available(User i) => i != null && i.AccountTypeId == 2 && i.ForceOnline && !i.IsLocked && Online(i.Id) && Active(i.Id) == null;

        object ClientInfo(Call c)
        {
            if (c == null)
                return new { CallId = 0, IsIvr = false };
            return new
            {
                CallId = c.Id, c.AccountUniqueId, c.IsVideo, c.VideoRoomId, Timeout = _s.Settings.CallTimeout, TimePassed = (int)(DateTime.UtcNow - c.TimeRequested).TotalSeconds,
                c.TimeConnected, c.Duration, DurationString = c.Duration.ToString(@"hh\:mm\:ss"), IsGSM = false, IsCurrentDeviceCall = true, IsScheduledCall = c.IsScheduled,
                TwilioAccessToken = $"stand-in-token-{c.Id}-{c.ClientUserId}", ThirdPartyDialingEnabled = true, IsThirdPartyParticipantsLimitReached = LimitReached(c),
                ClientCompanyAccountId = c.CompanyAccountId, LanguageFrom = _s.Lang(c.LanguageFromId), LanguageTo = _s.Lang(c.LanguageToId), ServiceType = _s.Svc(c.ServiceTypeId),
                c.GenderId, InterpreterAccountId = c.Phase == CallPhase.Offered ? null : c.InterpreterUserId, c.IsRedialRefused, IsIvr = false,
                InterpreterInfo = c.Phase == CallPhase.Offered ? null : _s.Interlocutor(_s.UserById(c.InterpreterUserId)), VRIRolloverTimeout = c.IsVideo ? 20 : (int?)null
            };
        }

        /// <summary>The call as the interpreter's device on this connection sees it: its own call unless another device took it.</summary>
        object InterpreterInfo(Call c, int interpreterId, string connectionId = null)
        {
            if (c == null)
                return new { CallId = 0 };
            var client = _s.UserById(c.ClientUserId);
            var company = _s.CompanyById(c.CompanyAccountId);
            return new
            {
                CallId = c.Id, c.AccountUniqueId, c.IsVideo, c.VideoRoomId, Timeout = _s.Settings.CallTimeout, TimePassed = (int)(DateTime.UtcNow - c.TimeRequested).TotalSeconds,
                c.TimeConnected, c.Duration, DurationString = c.Duration.ToString(@"hh\:mm\:ss"), IsGSM = false, IsCurrentDeviceCall = c.InterpreterConnectionId == null || c.InterpreterConnectionId == connectionId, IsScheduledCall = c.IsScheduled,
                TwilioAccessToken = $"stand-in-token-{c.Id}-{interpreterId}", ThirdPartyDialingEnabled = true, IsThirdPartyParticipantsLimitReached = LimitReached(c),
                LanguageFromName = _s.Lang(c.LanguageFromId)?.EnglishName, LanguageToName = _s.Lang(c.LanguageToId)?.EnglishName, ServiceTypeName = _s.Svc(c.ServiceTypeId)?.Name,
                c.LanguageFromId, c.LanguageToId, c.ServiceTypeId, ClientDeviceId = client?.ConnectionId, InterpreterDeviceId = _s.UserById(interpreterId)?.ConnectionId,
                TracksAdded = c.Phase == CallPhase.Connected, ClientInfo = _s.Interlocutor(client), MasterCompanyId = company?.MasterCompanyAccountId ?? company?.Id,
                MasterCompanyName = _s.CompanyById(company?.MasterCompanyAccountId)?.Name ?? company?.Name, CanChat = true
            };
        }

        void ToClient(Call c, int path) => _push.User<ClientHub>(c.ClientUserId, "changeState", new { PathName = path, CallInfo = ClientInfo(c) });

        void ToInterpreter(Call c, int interpreterId, int path)
        {
            foreach (var connectionId in InterpreterConnections.TryGetValue(interpreterId, out var set) ? set.ToList() : new List<string>())
                _push.Connection<InterpreterHub>(connectionId, "changeState", new { PathName = path, CallInfo = InterpreterInfo(c, interpreterId, connectionId) });
        }

        /// <summary>The state the user's app should be in now (answer to GoOnline and RestoreState).</summary>
        public object State(User u, bool interpreterSide, string connectionId = null)
        {
            var c = Active(u.Id);
            if (interpreterSide)
            {
                c = c?.InterpreterUserId == u.Id ? c : null;
                var path = c == null ? Connected : c.Phase == CallPhase.Offered ? RestoreIncoming : RestoreInProgress;
                return new { PathName = path, CallInfo = InterpreterInfo(c, u.Id, connectionId) };
            }
            c = c?.ClientUserId == u.Id ? c : null;
            return new { PathName = c == null ? Connected : c.Phase == CallPhase.Offered ? RestoreCalling : RestoreInProgress, CallInfo = ClientInfo(c) };
        }

        public object MakeCall(User u, JObject request)
        {
            if (u.AccountTypeId != 1)
                return Fail("Only client accounts can make calls.");
            if (Active(u.Id) != null)
                return Fail("You already have a call in progress.");
            var c = new Call
            {
                Id = _s.NextId(), ClientUserId = u.Id, TimeRequested = DateTime.UtcNow, Status = 1, IsVideo = (bool?)Json.P(request, "IsVideo") ?? false,
                IsScheduled = (bool?)Json.P(request, "IsScheduled") ?? false, IsRedial = (bool?)Json.P(request, "IsRedial") ?? false,
                GenderId = (int?)Json.P(request, "GenderId"), FieldData = Json.P(request, "FieldData"),
                CompanyAccountId = (int?)Json.P(request, "ClientCompanyAccountId") ?? _s.DefaultCompany(u)?.Id ?? 0,
                LanguageFromId = (int?)Json.P(request, "LanguageFromId") ?? 0, LanguageToId = (int?)Json.P(request, "LanguageToId") ?? 0,
                ServiceTypeId = (int?)Json.P(request, "ServiceTypeId") ?? 0
            };
            c.AccountUniqueId = "C-" + c.Id;
            User target;
            if (c.IsRedial)
            {
                var last = _s.Calls.Where(x => x.ClientUserId == u.Id && x.TimeConnected != null && x.Phase == CallPhase.Ended)
                    .OrderByDescending(x => x.TimeRequested).FirstOrDefault();
                if (last == null)
                    return Fail("There is no call to redial.");
                (c.LanguageFromId, c.LanguageToId, c.ServiceTypeId, c.IsVideo) = (last.LanguageFromId, last.LanguageToId, last.ServiceTypeId, last.IsVideo);
                target = _s.UserById(last.InterpreterUserId);
                target = Available(target) ? target : null;
            }
            else if (c.IsScheduled)
            {
                var a = _s.Appointments.Where(x => x.IsScheduledCall && x.RequestorUserId == u.Id && (x.StateId == 5 || x.StateId == 6) &&
                                                   DateTime.UtcNow >= x.StartTime.AddMinutes(-15) && DateTime.UtcNow <= x.EndTime).OrderBy(x => x.StartTime).FirstOrDefault();
                if (a == null)
                    return Fail("There is no scheduled call to start now.");
                (c.AppointmentId, c.LanguageFromId, c.LanguageToId, c.ServiceTypeId, c.IsVideo) = (a.Id, a.LanguageFromId, a.LanguageToId, a.ServiceTypeId, a.CommunicationTypeId == 2);
                target = _s.UserById(a.Interpreters.FirstOrDefault(i => i.StatusId == 5 || i.StatusId == 6)?.UserAccountId);
                target = target != null && Online(target.Id) && Active(target.Id) == null ? target : null;
            }
            else
            {
                if (_s.Lang(c.LanguageFromId) == null || _s.Lang(c.LanguageToId) == null || _s.Svc(c.ServiceTypeId) == null)
                    return Fail("Please choose the languages and the service type.");
                target = Next(c);
            }
            _s.Calls.Add(c);
            if (target == null)
            {
                End(c, true);
                return Fail("No interpreters are available right now. Please try again later.");
            }
            Offer(c, target);
            return Ok();
        }

        /// <summary>An available interpreter who speaks both languages, of the wanted gender, not yet tried for the call.</summary>
        User Next(Call c) => _s.Users.FirstOrDefault(i => Available(i) && !c.Tried.Contains(i.Id) && (c.GenderId == null || i.GenderId == c.GenderId) &&
                                                          (i.LanguageIds.Count == 0 || i.LanguageIds.Contains(c.LanguageFromId) && i.LanguageIds.Contains(c.LanguageToId)));

        void Offer(Call c, User interpreter)
        {
            c.InterpreterUserId = interpreter.Id;
            c.Phase = CallPhase.Offered;
            c.Tried.Add(interpreter.Id);
            ToClient(c, CallIncoming);
            ToInterpreter(c, interpreter.Id, CallIncoming);
            var offeredTo = interpreter.Id;
            Task.Delay(TimeSpan.FromSeconds(_s.Settings.CallTimeout)).ContinueWith(_ =>
            {
                lock (_s.Sync)
                {
                    if (c.Phase == CallPhase.Offered && c.InterpreterUserId == offeredTo)
                    {
                        End(c, true);
                        ToClient(c, CallLost);
                        ToInterpreter(c, offeredTo, CallLost);
                    }
                }
            });
        }

        void End(Call c, bool failed)
        {
            c.Phase = CallPhase.Ended;
            c.Status = 3;
            c.IsFailed = failed;
            c.TimeEnded = DateTime.UtcNow;
            foreach (var p in c.Participants.Where(p => p.IsActive))
            {
                p.IsActive = false;
                p.StatusId = 6;
            }
        }

        Call Mine(User u, int callId) => _s.Calls.FirstOrDefault(c => c.Id == callId && c.Phase != CallPhase.Ended && (c.ClientUserId == u.Id || c.InterpreterUserId == u.Id));

        /// <summary>The interpreter's device on connectionId takes the call.</summary>
        public object Pick(User u, int callId, string connectionId = null)
        {
            var c = Mine(u, callId);
            if (c == null || c.Phase != CallPhase.Offered || c.InterpreterUserId != u.Id)
                return Fail("The call is no longer available.");
            c.Phase = CallPhase.Connected;
            c.Status = 2;
            c.TimeConnected = DateTime.UtcNow;
            c.InterpreterConnectionId = connectionId;
            c.VideoRoomId = c.IsVideo ? "room-" + c.Id : null;
            var a = _s.AppointmentById(c.AppointmentId ?? 0);
            if (a != null && a.StateId == 5)
            {
                a.StateId = 6;
                _s.AddHistory(a, 13, u);
            }
            ToClient(c, CallAccepted);
            ToInterpreter(c, u.Id, CallAccepted);
            ToClient(c, CallConnected);
            // The client's state machine waits in Connecting after CallConnected until the call is reported in progress.
            ToClient(c, RestoreInProgress);
            ToInterpreter(c, u.Id, CallConnected);
            if (c.IsVideo)
                _push.User<InterpreterHub>(u.Id, "videoClientIsReady");
            return Ok();
        }

        public object Refuse(User u, int callId)
        {
            var c = Mine(u, callId);
            if (c == null || c.Phase != CallPhase.Offered || c.InterpreterUserId != u.Id)
                return Fail("The call is no longer available.");
            End(c, true);
            c.IsRedialRefused = c.IsRedial;
            ToInterpreter(c, u.Id, CallRefused);
            // The client's app, searching, takes the refused call as lost (a redial one as IsRedialRefused).
            ToClient(c, CallLost);
            return Ok();
        }

        public object Hangup(User u, int callId)
        {
            var c = Mine(u, callId);
            if (c == null)
                return Fail("The call was not found.");
            var interpreterId = c.InterpreterUserId.Value;
            if (c.Phase == CallPhase.Offered)
            {
                End(c, true);
                ToClient(c, CallLost);
                ToInterpreter(c, interpreterId, CallLost);
                return Ok();
            }
            End(c, false);
            ToClient(c, CallCompletedSuccessfully);
            ToInterpreter(c, interpreterId, CallCompletedSuccessfully);
            _push.User<ClientHub>(c.ClientUserId, "callCompleted", new { CallId = c.Id });
            _push.User<InterpreterHub>(interpreterId, "callCompleted", new { CallId = c.Id });
            return Ok();
        }

        /// <summary>Rolls a video call that is still ringing over to audio, offered to the next available interpreter.</summary>
        public object Rollover(User u, int callId)
        {
            var c = Mine(u, callId);
            if (c == null || c.ClientUserId != u.Id || c.Phase != CallPhase.Offered || !c.IsVideo)
                return Fail("The call can't be rolled over.");
            var next = Next(c);
            if (next == null)
                return Fail("No other interpreter is available right now.");
            ToInterpreter(c, c.InterpreterUserId.Value, CallLost);
            c.IsVideo = false;
            Offer(c, next);
            return Ok();
        }

        bool LimitReached(Call c) => c.Participants.Count(p => p.IsActive) >= _s.Settings.ThirdPartyLimit;

        void Update(Participant p)
        {
            var c = _s.Calls.First(x => x.Id == p.CallId);
            var dto = new
            {
                p.CallId, p.ParticipantId, p.StatusId, p.Name, p.Number, p.Identity, p.IsAnonymous, p.IsActive, p.IsMuted, p.WasRemoved,
                TimePassed = (int)(DateTime.UtcNow - p.Since).TotalSeconds, TimeDataReceived = DateTime.UtcNow, IsLimitReached = LimitReached(c)
            };
            _push.User<ClientHub>(c.ClientUserId, "updateThirdPartyDial", dto);
            if (c.InterpreterUserId != null)
                _push.User<InterpreterHub>(c.InterpreterUserId.Value, "updateThirdPartyDial", dto);
        }

        public object Dial(User u, int callId, string number)
        {
            var c = Mine(u, callId);
            if (c == null || c.Phase != CallPhase.Connected)
                return Fail("The call is not in progress.");
            if (string.IsNullOrWhiteSpace(number))
                return Fail("Please enter a phone number.");
            if (LimitReached(c))
                return Fail("The participants limit is reached.");
            var p = new Participant { CallId = c.Id, ParticipantId = _s.NextId(), StatusId = 2, Name = number, Number = number, IsActive = true };
            p.Identity = "participant-" + p.ParticipantId;
            c.Participants.Add(p);
            Update(p);
            p.StatusId = 4;
            p.Since = DateTime.UtcNow;
            Update(p);
            return Ok();
        }

        /// <summary>A guest who opened the call's join link asks to be let in (status Requested); a guest has no account, so is anonymous.</summary>
        public Participant RequestJoin(Call c, string name)
        {
            var p = new Participant { CallId = c.Id, ParticipantId = _s.NextId(), StatusId = 1, Name = name, IsActive = true, IsAnonymous = true };
            p.Identity = "participant-" + p.ParticipantId;
            c.Participants.Add(p);
            Update(p);
            return p;
        }

        public void Confirm(Participant p, bool confirm)
        {
            p.StatusId = confirm ? 4 : 8;
            p.IsActive = confirm;
            p.WasRemoved = !confirm;
            p.Since = DateTime.UtcNow;
            Update(p);
        }

        Participant Participant(User u, int participantId) => _s.Calls.Where(c => c.Phase == CallPhase.Connected && (c.ClientUserId == u.Id || c.InterpreterUserId == u.Id))
            .SelectMany(c => c.Participants).FirstOrDefault(p => p.ParticipantId == participantId && p.IsActive);

        public object Mute(User u, int participantId, bool mute)
        {
            var p = Participant(u, participantId);
            if (p == null || p.StatusId != 4)
                return Fail("The participant is not connected.");
            p.IsMuted = mute;
            Update(p);
            return Ok();
        }

        public object HangupParticipant(User u, int callId, int participantId)
        {
            var p = Participant(u, participantId);
            if (p == null || p.CallId != callId)
                return Fail("The participant is not connected.");
            p.IsActive = false;
            p.StatusId = 8;
            p.WasRemoved = true;
            Update(p);
            return Ok();
        }
    }

    /// <summary>Every hub: the signed-in user (from the token) and Ping.</summary>
    public abstract class BaseHub : Hub
    {
        protected readonly Store S;
        protected readonly CallFlow Flow;
        protected readonly Push Push;

        protected BaseHub(Store s, CallFlow flow, Push push)
        {
            S = s;
            Flow = flow;
            Push = push;
        }

        protected User Me => S.UserById(int.Parse(Context.UserIdentifier));

        public string Ping() => "pong";

        protected object Locked(Func<User, object> action)
        {
            lock (S.Sync)
                return action(Me);
        }
    }

    public class UpdatesHub : BaseHub
    {
        public UpdatesHub(Store s, CallFlow flow, Push push) : base(s, flow, push) { }

        public async Task<object> JoinAccountGroup()
        {
            await Groups.AddToGroupAsync(Context.ConnectionId, "account-" + Context.UserIdentifier);
            return Locked(u =>
            {
                if (u.AccountTypeId == 2 && u.ForceOnline)
                    Push.Connection<UpdatesHub>(Context.ConnectionId, "goOnline");
                return CallFlow.Ok();
            });
        }

        public void GoOnline() => SetAvailable(true);

        public void GoOffline() => SetAvailable(false);

        private void SetAvailable(bool available) => Locked(u =>
        {
            u.ForceOnline = available;
            if (available)
                Push.Account(u.Id, "goOnline");
            else
                Push.Account(u.Id, "goOffline", false);
            return null;
        });
    }

    /// <summary>The call-flow hubs keep the user's open connections for routing.</summary>
    public abstract class CallHub : BaseHub
    {
        protected CallHub(Store s, CallFlow flow, Push push) : base(s, flow, push) { }

        protected abstract Dictionary<int, HashSet<string>> Connections { get; }

        /// <summary>Sends the user's current call state to this connection.</summary>
        protected abstract void SendState(User u);

        public override Task OnConnectedAsync()
        {
            lock (S.Sync)
            {
                var id = int.Parse(Context.UserIdentifier);
                if (!Connections.TryGetValue(id, out var set))
                    Connections[id] = set = new HashSet<string>();
                set.Add(Context.ConnectionId);
            }
            return base.OnConnectedAsync();
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            lock (S.Sync)
                if (Connections.TryGetValue(int.Parse(Context.UserIdentifier), out var set))
                    set.Remove(Context.ConnectionId);
            return base.OnDisconnectedAsync(exception);
        }

        public object GoOnline(JObject deviceInfo, string connectionId, int? callId) => Locked(u =>
        {
            u.ConnectionId = string.IsNullOrEmpty(connectionId) ? Guid.NewGuid().ToString("N") : connectionId;
            SendState(u);
            return new { Success = true, Error = (string)null, u.ConnectionId };
        });

        public object RestoreState() => Locked(u =>
        {
            SendState(u);
            return CallFlow.Ok();
        });

        public object HangupCall(int callId) => Locked(u => Flow.Hangup(u, callId));
        public object DialThirdParty(int callId, string number) => Locked(u => Flow.Dial(u, callId, number));
        public object MuteThirdPartyDial(int participantId, bool mute) => Locked(u => Flow.Mute(u, participantId, mute));
        public object HangupThirdPartyDial(int callId, int participantId) => Locked(u => Flow.HangupParticipant(u, callId, participantId));
    }

    public class ClientHub : CallHub
    {
        public ClientHub(Store s, CallFlow flow, Push push) : base(s, flow, push) { }

        protected override Dictionary<int, HashSet<string>> Connections => Flow.ClientConnections;
        protected override void SendState(User u) => Push.Connection<ClientHub>(Context.ConnectionId, "changeState", Flow.State(u, false));

        public object MakeCall(JObject request) => Locked(u => Flow.MakeCall(u, request));
        public object RolloverVideoCall(int callId) => Locked(u => Flow.Rollover(u, callId));
    }

    public class InterpreterHub : CallHub
    {
        public InterpreterHub(Store s, CallFlow flow, Push push) : base(s, flow, push) { }

        protected override Dictionary<int, HashSet<string>> Connections => Flow.InterpreterConnections;
        protected override void SendState(User u) => Push.Connection<InterpreterHub>(Context.ConnectionId, "changeState", Flow.State(u, true, Context.ConnectionId));

        /// <summary>Toggles availability for on-demand calls; the answer comes on updatesHub.</summary>
        public object SwitchEnabled() => Locked(u =>
        {
            u.ForceOnline = !u.ForceOnline;
            if (u.ForceOnline)
                Push.Account(u.Id, "goOnline");
            else
                Push.Account(u.Id, "goOffline", false);
            return CallFlow.Ok();
        });

        public object TwilioClientReady() => CallFlow.Ok();
        public object PickCall(int callId) => Locked(u => Flow.Pick(u, callId, Context.ConnectionId));
        public object RefuseCall(int callId) => Locked(u => Flow.Refuse(u, callId));
        public object PickCallWhenConnected(int callId) => Locked(u => Flow.Pick(u, callId, Context.ConnectionId));
        public object RefuseCallWhenConnected(int callId) => Locked(u => Flow.Refuse(u, callId));
    }

    /// <summary>Chat rooms by call id; messages are kept on the call and passed to the room's others.</summary>
    public class ChatHub : BaseHub
    {
        public ChatHub(Store s, CallFlow flow, Push push) : base(s, flow, push) { }

        private Call CallOf(int? callId, User u) => S.Calls.FirstOrDefault(c => c.Id == callId && (c.ClientUserId == u.Id || c.InterpreterUserId == u.Id));

        public async Task JoinChatRoom(JObject request)
        {
            var room = (int?)Json.P(request, "RoomName");
            lock (S.Sync)
                if (CallOf(room, Me) == null)
                    throw new HubException("The call was not found.");
            await Groups.AddToGroupAsync(Context.ConnectionId, "chat-" + room);
        }

        public Task SendReadyToChat(int? callId, int? clientAccountId)
        {
            lock (S.Sync)
                if (CallOf(callId, Me) == null)
                    throw new HubException("The call was not found.");
            return Clients.OthersInGroup("chat-" + callId).SendAsync("ReadyToChat", callId.Value);
        }

        public async Task<object> Send(int callId, string json)
        {
            lock (S.Sync)
            {
                var c = CallOf(callId, Me);
                if (c == null)
                    return CallFlow.Fail("The call was not found.");
                try
                {
                    c.Chat.Add(JObject.Parse(json));
                }
                catch (Exception)
                {
                    return CallFlow.Fail("The message is not valid.");
                }
            }
            await Clients.OthersInGroup("chat-" + callId).SendAsync("AppendNewMessage", json);
            return CallFlow.Ok();
        }

        public Task LeaveRoom(int? callId) => Groups.RemoveFromGroupAsync(Context.ConnectionId, "chat-" + callId);
    }
}
