/*
 * Declares the connection lifecycle shared by the client, interpreter and updates services: create
 * a connection, connect, disconnect and observe Closed.
 */
using System;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.SignalR.Interfaces
{
    public interface ISignalRService
    {
        bool IsConnected { get; }
        /// <summary>
        /// The SignalR client's own state enum, which separates states such as Connecting or
        /// Reconnecting that IsConnected does not.
        /// </summary>
        Microsoft.AspNetCore.SignalR.Client.HubConnectionState HubConnectionState { get; }
        event EventHandler Closed;
        void CreateNewConnection();
        Task Connect();
        Task Disconnect();
    }
}
