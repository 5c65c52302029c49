/*
 * Declares the client side of a call over SignalR: placing a new, scheduled or redial call and
 * reading the current redial and call details. It also takes on the call-flow and connection
 * contracts, so connecting and disconnecting come from ISignalRService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TORRINOR.Mobile.Domain.Models;
using TORRINOR.Mobile.Domain.Models.Forms;
using TORRINOR.Mobile.Domain.Api.Models.Call;

namespace TORRINOR.Mobile.Domain.Services.SignalR.Interfaces
{
    public interface IClientCallService : ICallFlowService, ISignalRService
    {

        RedialInfoModel RedialInfo { get; }
        ClientCallInfoModel CallInfo { get; }

        Task<HubResponse> MakeCallScheduledCall(int? clientCompanyAccountId);
        Task<HubResponse> MakeRedialCall(RedialInfoModel redialInfo, IList<FieldDataModel> fieldData, int? clientCompanyAccountId);
        /// <summary>
        /// clientCompanyAccountId is nullable in all three call methods; fieldData is taken by the
        /// new and redial calls but not the scheduled one.
        /// </summary>
        Task<HubResponse> MakeCall(int languageFromId, int languageToId, int serviceTypeId, GenderToCallEnum genderId, bool isVideo, IList<FieldDataModel> fieldData, int? clientCompanyAccountId);
        Task RolloverVideoCall();
        void TimeoutSearchingState();
    }
}
