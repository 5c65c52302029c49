/*
 * Declares the interpreter side of a call: picking or refusing an offered call and signalling
 * video readiness. It builds on the shared call-flow and connection contracts.
 */
using System;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Models;

namespace TORRINOR.Mobile.Domain.Services.SignalR.Interfaces
{
    public interface IInterpreterCallService : ICallFlowService, ISignalRService
    {
        event EventHandler VideoClientIsReady;
        InterpreterCallInfoModel CallInfo { get; }

        Task SwitchEnabled();
        Task TwilioClientReady();

        Task RefuseCall();
        /// <summary>
        /// The WhenConnected variants take an explicit callId, unlike PickCall and RefuseCall, and
        /// of the four only PickCall returns a HubResponse.
        /// </summary>
        Task RefuseCallWhenConnected(int callId);

        Task<HubResponse> PickCall();

        Task PickCallWhenConnected(int callId);
    }
}
