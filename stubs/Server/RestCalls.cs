// Stand-in for the app's backend: call log, rating, redial info, third-party participants, join links
// and the pre-call form.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using static TORRINOR.Server.Rest;

namespace TORRINOR.Server
{
    /// <summary>
    /// Registers the call endpoints through Rest.Map, and each handler reads the request, store,
    /// user and push channel from its Req. Every lookup of a single call goes through Find. Find
    /// matches the id only among calls where the user is the client or the interpreter, and
    /// otherwise yields a NotFound result, so another party's call reads as missing. A rating is
    /// accepted only for an ended call that connected, with both scores from 1 to 5. It is stored
    /// on the rater's side of the call before a callRated push.
    /// </summary>
    public static class RestCalls
    {
        public static void Map(WebApplication app)
        {
            Rest.Map(app, "GET", V1 + "call", r => Ok(new
            {
                Calls = r.S.Calls.Where(c => Party(c, r.User)).OrderByDescending(c => c.TimeRequested).Select(c => CallDto(r.S, c))
            }));
            Rest.Map(app, "GET", V1 + "call/{id:int}", r => Find(r, r.Route("id"), out var c) ?? Ok(CallDto(r.S, c)));
            Rest.Map(app, "POST", V1 + "call/rate", Rate);
            Rest.Map(app, "POST", V1 + "call/dismiss-rate/{id:int}", r =>
            {
                if (Find(r, r.Route("id"), out var c) is IResult error)
                    return error;
                c.RateDismissedBy.Add(r.User.Id);
                r.Push.Account(r.User.Id, "callRated", new { CallId = c.Id });
                return Ok();
            });
            Rest.Map(app, "GET", V1 + "call/redial-info/{id:int}/{companyAccountId:int}", Redial);
            Rest.Map(app, "POST", Web + "call/confirm-participant", r =>
            {
                var p = r.S.Calls.Where(c => c.Phase == CallPhase.Connected && Party(c, r.User)).SelectMany(c => c.Participants)
                    .FirstOrDefault(x => x.ParticipantId == ((int?)Json.P(r.Body, "ThirdPartyParticipantId", "ParticipantId") ?? 0));
                if (p == null)
                    return NotFound("The participant");
                if (p.StatusId != 1 || !p.IsActive)
                    return Error(400, "Global", "The participant is not waiting for confirmation.");
                r.Flow.Confirm(p, (bool?)Json.P(r.Body, "Confirm") ?? false);
                return Ok();
            });
            Rest.Map(app, "POST", Web + "call/call-join-link/{id:int}", r =>
            {
                if (Find(r, r.Route("id"), out var c) is IResult error)
                    return error;
                if (c.Phase != CallPhase.Connected)
                    return Error(400, "Global", "The call is not in progress.");
                var meeting = "M" + c.Id;
                return Ok(new
                {
                    Link = r.S.BaseUrl + "join/" + meeting, MeetingId = meeting, ClientFirstName = r.S.UserById(c.ClientUserId)?.FirstName,
                    PhoneNumbers = r.S.Settings.DialInNumbers
                });
            });
            Rest.Map(app, "GET", V1 + "forms/form/pre-call/{companyAccountId:int}", r =>
            {
                var id = r.Route("companyAccountId");
                if (r.User.Memberships.All(m => m.CompanyAccountId != id))
                    return NotFound("The company");
                return Ok(r.S.CompanyById(id).PreCallForm ?? new JObject { ["Fields"] = new JArray() });
            });
        }

        static bool Party(Call c, User u) => c.ClientUserId == u.Id || c.InterpreterUserId == u.Id;

        static IResult Find(Req r, int id, out Call c)
        {
            c = r.S.Calls.FirstOrDefault(x => x.Id == id && Party(x, r.User));
            return c == null ? NotFound("The call") : null;
        }

        public static object CallDto(Store s, Call c) => new
        {
            c.Id, c.AccountUniqueId, LanguageFrom = s.Lang(c.LanguageFromId), LanguageTo = s.Lang(c.LanguageToId), ServiceType = s.Svc(c.ServiceTypeId),
            c.Status, CommunicationType = c.IsVideo ? 2 : 1, c.InterpreterRating, c.ClientRating, c.IsFailed, c.TimeRequested, c.TimeConnected, c.Duration
        };

        /// <summary>Stores the user's rating of a completed call (CallQuality and PeerRate 1-5).</summary>
        static IResult Rate(Req r)
        {
            if (Find(r, (int?)Json.P(r.Body, "CallId") ?? 0, out var c) is IResult error)
                return error;
            if (c.Phase != CallPhase.Ended || c.TimeConnected == null)
                return Error(400, "Global", "Only a completed call can be rated.");
            var quality = (int?)Json.P(r.Body, "CallQuality") ?? 0;
            var peer = (int?)Json.P(r.Body, "PeerRate") ?? 0;
            if (quality < 1 || quality > 5)
                return Error(400, "CallQuality", "Please rate the call quality.");
            if (peer < 1 || peer > 5)
                return Error(400, "PeerRate", "Please rate the other party.");
            var rating = new JObject { ["CallQuality"] = quality, ["PeerRate"] = peer };
            if (c.ClientUserId == r.User.Id)
                c.ClientRating = rating;
            else
                c.InterpreterRating = rating;
            r.Push.Account(r.User.Id, "callRated", new { CallId = c.Id, CallQuality = quality, PeerRate = peer });
            return Ok();
        }

        /// <summary>Redial is offered for the client's connected call until RedialTimeout seconds after it ended.</summary>
        static IResult Redial(Req r)
        {
            if (Find(r, r.Route("id"), out var c) is IResult error)
                return error;
            var passed = c.TimeEnded == null ? 0 : (int)(DateTime.UtcNow - c.TimeEnded.Value).TotalSeconds;
            var timeout = r.S.Settings.RedialTimeout;
            var interpreter = c.ClientUserId == r.User.Id && c.TimeConnected != null && c.Phase == CallPhase.Ended && passed < timeout &&
                              c.CompanyAccountId == r.Route("companyAccountId") ? r.S.UserById(c.InterpreterUserId) : null;
            return Ok(new
            {
                InterpreterInfo = r.S.Interlocutor(interpreter), LanguageFrom = r.S.Lang(c.LanguageFromId)?.EnglishName, LanguageTo = r.S.Lang(c.LanguageToId)?.EnglishName,
                c.LanguageFromId, c.LanguageToId, c.ServiceTypeId, CommunicationTypeId = c.IsVideo ? 2 : 1, Timeout = timeout, TimePassed = passed,
                ClientCompanyAccountId = c.CompanyAccountId, FieldData = c.FieldData ?? new JArray()
            });
        }
    }
}
