/*
 * Declares the coordinator of two hub connections, updates and call flow, each reporting its
 * connects and disconnects through its own pair of events.
 */
using System;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.SignalR.Interfaces
{
    public interface IConnectionController
    {
        bool InitialDataLoaded { get; }

        event EventHandler UpdatesHubConnected;
        event EventHandler UpdatesHubDisconnected;

        event EventHandler CallFlowHubConnected;
        event EventHandler CallFlowHubDisconnected;

        /// <summary>
        /// Both parameters are optional, so a bare call passes ignoreApplicationState as false and
        /// log as true.
        /// </summary>
        void RestoreConnection(bool ignoreApplicationState = false, bool log = true);
        Task Disconnect();
    }
}
