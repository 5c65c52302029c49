// Stand-in for the app's backend: a small working replacement of its REST API, its four SignalR hubs and the push
// provider's device registration, bound to 127.0.0.1, with in-memory data loaded from seed.json.
// Run: dotnet run --project stubs/Server -- --port 5000 [--seed path/to/seed.json]; then type the backend's events (ServerConsole).
using System;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Serialization;

namespace TORRINOR.Server
{
    /// <summary>The stand-in server, started in-process by tests or by Program.</summary>
    public sealed class BackendServer : IDisposable
    {
        private static readonly string[] HubPaths = { "/updatesHub", "/interpreterHub", "/clientHub", "/chatHub" };
        private readonly WebApplication _app;

        /// <summary>http://127.0.0.1:{port}/ (with the trailing slash the app expects).</summary>
        public string BaseUrl { get; }

        /// <summary>The server's data; lock Data.Sync while reading or changing it.</summary>
        public Store Data { get; }

        private Push Push => _app.Services.GetRequiredService<Push>();
        private CallFlow Flow => _app.Services.GetRequiredService<CallFlow>();

        private BackendServer(WebApplication app, Store data, string baseUrl)
        {
            _app = app;
            Data = data;
            BaseUrl = baseUrl;
        }

        /// <summary>Starts on 127.0.0.1:port (0 = any free port) with the seed beside the assembly unless a path is given.</summary>
        public static Task<BackendServer> StartAsync(int port = 0, string seedPath = null) => StartAsync(port, seedPath, false);

        /// <summary>With consoleLifetime, Ctrl+C and SIGTERM stop the server (Program); in-process it leaves the signals alone.</summary>
        internal static async Task<BackendServer> StartAsync(int port, string seedPath, bool consoleLifetime)
        {
            var store = Store.Load(seedPath ?? System.IO.Path.Combine(AppContext.BaseDirectory, "seed.json"));
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            if (!consoleLifetime)
                builder.Services.AddSingleton<IHostLifetime, InProcessLifetime>();
            builder.Services.AddSingleton(store);
            builder.Services.AddSingleton<Push>();
            builder.Services.AddSingleton<CallFlow>();
            builder.Services.AddSignalR().AddNewtonsoftJsonProtocol(o => o.PayloadSerializerSettings.ContractResolver = new DefaultContractResolver());
            var app = builder.Build();
            app.Use(async (context, next) =>
            {
                var path = context.Request.Path.Value ?? "";
                if (HubPaths.Any(h => path.StartsWith(h, StringComparison.OrdinalIgnoreCase)))
                {
                    var token = (string)context.Request.Query["access_token"] ?? Rest.BearerToken(context);
                    User user;
                    lock (store.Sync)
                        user = store.UserByToken(token);
                    if (user == null)
                    {
                        context.Response.StatusCode = 401;
                        return;
                    }
                    context.User = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, user.Id.ToString()) }, "Bearer"));
                }
                await next();
            });
            Rest.MapAccount(app);
            RestAppointments.Map(app);
            RestCalls.Map(app);
            app.MapHub<UpdatesHub>("/updatesHub");
            app.MapHub<InterpreterHub>("/interpreterHub");
            app.MapHub<ClientHub>("/clientHub");
            app.MapHub<ChatHub>("/chatHub");
            app.MapFallback((HttpContext c) => Rest.Error(404, "Global", "Not found: " + c.Request.Path));
            await app.StartAsync();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            store.BaseUrl = address.Replace("localhost", "127.0.0.1").TrimEnd('/') + "/";
            return new BackendServer(app, store, store.BaseUrl);
        }

        public static BackendServer Start(int port = 0, string seedPath = null) => StartAsync(port, seedPath).GetAwaiter().GetResult();

        public Task StopAsync() => _app.StopAsync();

        /// <summary>Completes when the server is stopped (by StopAsync, or by Ctrl+C / SIGTERM when run by Program).</summary>
        public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

        public void Dispose()
        {
            _app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)_app).Dispose();
        }

        private Task Locked(Action action)
        {
            lock (Data.Sync)
                action();
            return Push.Flush();
        }

        /// <summary>Tells the user's apps to sign out (updatesHub signOut).</summary>
        public Task SendSignOut(int userAccountId) => Locked(() => Push.Account(userAccountId, "signOut"));

        /// <summary>Changes the user (if asked) and sends the profile to the user's apps (updatesHub updateProfile).</summary>
        public Task UpdateProfile(int userAccountId, Action<User> change = null) => Locked(() =>
        {
            var user = Data.UserById(userAccountId) ?? throw new ArgumentException("No such user.");
            change?.Invoke(user);
            Push.Account(userAccountId, "updateProfile", Data.Profile(user));
        });

        /// <summary>Adds a note to the appointment from the author (a user, or a name) and tells the appointment's users (newNoteCreated).</summary>
        public async Task<int> NewNote(int appointmentId, string text, int? authorUserAccountId = null, string authorName = "Dispatcher")
        {
            Note note = null;
            await Locked(() =>
            {
                var a = Data.AppointmentById(appointmentId) ?? throw new ArgumentException("No such appointment.");
                note = RestAppointments.AddNote(Data, Push, a, Data.UserById(authorUserAccountId), authorName, text);
            });
            return note.Id;
        }

        /// <summary>Tells the user's apps that a language policy changed (updatesHub policyChanged, policyCreated or policyDeleted).</summary>
        public Task SendPolicyChange(int userAccountId, int policyId, string change = "policyChanged") => Locked(() => Push.Account(userAccountId, change, new { PolicyId = policyId }));

        /// <summary>Tells the user's updatesHub connections to stop (forceStop).</summary>
        public Task SendForceStop(int userAccountId) => Locked(() => Push.Account(userAccountId, "forceStop"));

        /// <summary>Sends updatesHub updateData(ClientDataTypeEnum) to the user.</summary>
        public Task UpdateData(int userAccountId, int clientDataType) => Locked(() => Push.Account(userAccountId, "updateData", clientDataType));

        /// <summary>A guest asks to join the user's call in progress through its link (third-party participant, status Requested).</summary>
        public async Task<int> RequestThirdPartyJoin(int callId, string name)
        {
            Participant participant = null;
            await Locked(() =>
            {
                var call = Data.Calls.FirstOrDefault(c => c.Id == callId && c.Phase == CallPhase.Connected) ?? throw new ArgumentException("No such call in progress.");
                participant = Flow.RequestJoin(call, name);
            });
            return participant.ParticipantId;
        }
    }

    /// <summary>Host lifetime of the in-process server: starts and stops with the calls, no signal handling.</summary>
    internal sealed class InProcessLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            var port = 5000;
            string seed = null;
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[++i]);
                else if (args[i] == "--seed")
                    seed = args[++i];
            }
            using var server = BackendServer.StartAsync(port, seed, true).GetAwaiter().GetResult();
            Console.WriteLine($"Backend stand-in listening on {server.BaseUrl} (Ctrl+C to stop)");
            Console.WriteLine("Commands: " + ServerConsole.Help);
            Task.Run(() => ServerConsole.Run(server, Console.In));
            server.WaitForShutdownAsync().GetAwaiter().GetResult();
            return 0;
        }
    }
}
