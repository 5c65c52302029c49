using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using TORRINOR.Mobile.Android;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.UIController.Models.Dialogs;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.UIController.Controllers;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Models.ClientApp;
using TORRINOR.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TORRINOR.ClientTests
{
    [CollectionDefinition("client")]
    public class ClientCollection : ICollectionFixture<ClientApp>
    {
    }

    /// <summary>
    /// One stand-in server and one client-app container per test run: the container is built as the app builds it
    /// (Initialization.InitialSetup), with ApplicationType.Client, and carla signs in.
    /// </summary>
    public sealed class ClientApp : IDisposable
    {
        public const string Email = "carla@example.com", Password = "Client123!";

        public BackendServer Server { get; }

        public ClientApp()
        {
            Environment.SetEnvironmentVariable("TORRINOR_DATA", Path.Combine(Path.GetTempPath(), "torrinor-client-tests-" + Guid.NewGuid().ToString("N")));
            Server = BackendServer.StartAsync().GetAwaiter().GetResult();
            AndroidHost.Run(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new UiContext());
                Initialization.InitialSetup(new Application(), ApplicationType.Client);
            });
            var appInfo = IoCHelper.Resolve<IAppInfoService>();
            appInfo.Instance.BaseUrl = Server.BaseUrl;
            appInfo.Save();
            Ui(() => IoCHelper.Resolve<IUserService>().SignIn(Email, Password)).GetAwaiter().GetResult();
            // No screen of this app is in front in this process, so the hubs are restored as for an app in the foreground.
            var connections = IoCHelper.Resolve<IConnectionController>();
            Ui(() => connections.RestoreConnection(true));
            Until(() => connections.InitialDataLoaded && IoCHelper.Resolve<IClientCallStateManager>().State == ClientCallerStateEnum.Online);
            Home = Ui(() => ModelFactory.Create<ClientHomeViewModel>());
            Ui(() => Home.Load()).GetAwaiter().GetResult();
        }

        /// <summary>The client app's home, open for the whole run.</summary>
        public ClientHomeViewModel Home { get; }

        /// <summary>Runs view model work on the UI thread, as a screen does; awaits continue there.</summary>
        public static Task Ui(Func<Task> work) => AndroidHost.Run(work);

        public static void Ui(Action work) => AndroidHost.Run(work);

        public static T Ui<T>(Func<T> work) => AndroidHost.Run(work);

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
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(50))
                if (condition())
                    return;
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

        sealed class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Xamarin.Essentials.MainThread.Post(() => d(state));
        }
    }
}
