using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.UIController.Models.ClientApp;
using TORRINOR.Server;
using Xunit;
using static TORRINOR.Examples.ClientContainer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TORRINOR.ClientTests
{
    [CollectionDefinition("client")]
    public class ClientCollection : ICollectionFixture<ClientApp>
    {
    }

    /// <summary>
    /// One stand-in server and one client-app container per test run: the container is built as the app builds it
    /// (Initialization.InitialSetup), with ApplicationType.Client, and carla signs in: ClientContainer, shared with the
    /// example examples/ClientApp.
    /// </summary>
    public sealed class ClientApp : IDisposable
    {
        public const string Email = "carla@example.com", Password = "Client123!";

        public BackendServer Server { get; }

        public ClientApp()
        {
            Environment.SetEnvironmentVariable("TORRINOR_DATA", Path.Combine(Path.GetTempPath(), "torrinor-client-tests-" + Guid.NewGuid().ToString("N")));
            Server = BackendServer.StartAsync().GetAwaiter().GetResult();
            Home = SignIn(Server.BaseUrl, Email, Password);
        }

        /// <summary>The client app's home, open for the whole run.</summary>
        public ClientHomeViewModel Home { get; }

        /// <summary>Waits for the dialog to be shown and taps its button, as the dialog's view does.</summary>
        public static void Tap(string dialogId, string buttonId)
        {
            Until(() => Dialog(dialogId) != null, what: dialogId);
            Ui(() => Dialog(dialogId).FindButton(buttonId).OnClick());
        }

        /// <summary>The dialog with this id that the app shows now, or null.</summary>
        public static DialogModel Dialog(string id) => (DialogModel)IoCHelper.Resolve<IDialogStorage>().Find(id);

        public string Token(string email)
        {
            lock (Server.Data.Sync)
                return Server.Data.IssueToken(Server.Data.Users.First(u => u.Email == email));
        }

        /// <summary>Waits until the condition holds, or fails.</summary>
        public static void Until(Func<bool> condition, int seconds = 15, string what = null)
        {
            if (!WaitFor(condition, seconds))
                Assert.Fail("Timed out" + (what == null ? "" : ": " + what));
        }

        /// <summary>
        /// An interpreter's app on the server side: a plain SignalR connection to interpreterHub that goes online and
        /// answers each call offered to it (PickCall, RefuseCall, or null to let it ring).
        /// </summary>
        public HubConnection Interpreter(string email, string answer = "PickCall")
        {
            var token = Token(email);
            var hub = new HubConnectionBuilder().WithUrl(Server.BaseUrl + "interpreterHub", o => o.AccessTokenProvider = () => Task.FromResult(token))
                .AddNewtonsoftJsonProtocol().Build();
            hub.On<JObject>("changeState", state =>
            {
                if ((int)state["PathName"] == 6 && answer != null)
                    _ = hub.InvokeAsync<JObject>(answer, (int)state["CallInfo"]["CallId"]);
            });
            hub.StartAsync().GetAwaiter().GetResult();
            hub.InvokeAsync<JObject>("GoOnline", new JObject(), null, null).GetAwaiter().GetResult();
            return hub;
        }

        public void Dispose() => Server.Dispose();
    }
}
