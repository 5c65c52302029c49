using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using TORRINOR.Mobile.Android;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.UIController.Controllers;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Factories;
using TORRINOR.Mobile.UIController.Models.ClientApp;

namespace TORRINOR.Examples
{
    /// <summary>
    /// The client app's container, built as the app builds it (Initialization.InitialSetup) with ApplicationType.Client on
    /// the Android host stand-in, signed in and connected. The example and tests/Client start from here.
    /// </summary>
    public static class ClientContainer
    {
        /// <summary>
        /// Points the app at the server, signs in and waits for the hubs and the initial data. Returns the client home,
        /// loaded, or null when the sign-in is refused (its messages are in the validation container).
        /// </summary>
        public static ClientHomeViewModel SignIn(string baseUrl, string email, string password)
        {
            Ui(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new UiContext());
                Initialization.InitialSetup(new Application(), ApplicationType.Client);
            });
            var appInfo = IoCHelper.Resolve<IAppInfoService>();
            appInfo.Instance.BaseUrl = baseUrl;
            appInfo.Save();
            var users = IoCHelper.Resolve<IUserService>();
            Ui(() => users.SignIn(email, password)).GetAwaiter().GetResult();
            if (!users.IsAuthenticated)
                return null;
            // No screen of this app is in front in this process, so the hubs are restored as for an app in the foreground.
            var connections = IoCHelper.Resolve<IConnectionController>();
            Ui(() => connections.RestoreConnection(true));
            if (!WaitFor(() => connections.InitialDataLoaded && IoCHelper.Resolve<IClientCallStateManager>().State == ClientCallerStateEnum.Online))
                throw new TimeoutException("The client app did not connect to " + baseUrl);
            var home = Ui(() => ModelFactory.Create<ClientHomeViewModel>());
            Ui(() => home.Load()).GetAwaiter().GetResult();
            return home;
        }

        /// <summary>Runs view model work on the UI thread, as a screen does; awaits continue there.</summary>
        public static Task Ui(Func<Task> work) => AndroidHost.Run(work);

        public static void Ui(Action work) => AndroidHost.Run(work);

        public static T Ui<T>(Func<T> work) => AndroidHost.Run(work);

        /// <summary>Waits until the condition holds; false when it did not within the time.</summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 15)
        {
            for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(50))
                if (condition())
                    return true;
            return false;
        }

        sealed class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Xamarin.Essentials.MainThread.Post(() => d(state));
        }
    }
}
