/*
 * Extends the shared call events with the client's current call info and state, a check for one
 * state, and two ways to start a call, either scheduled for a company account or from connection
 * parameters, each returning a bool.
 */
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.UIController.Models;
using TORRINOR.Mobile.UIController.Models.CurrentCall.Interfaces;

namespace TORRINOR.Mobile.UIController.Controllers.Interfaces
{
    public interface IClientCallStateManager : IAppCallStateManager
    {
        ClientCallInfoModel CallInfo { get; }

        ClientCallerStateEnum State { get; }
       
        bool IsInState(ClientCallerStateEnum state);

        Task<bool> MakeScheduledCall(bool isVideo, int clientCompanyAccountId);

        Task<bool> MakeCall(CallConnectionParametersModel callParams);
    }
}
