/*
 * Contract for calls and ratings: list the calls, send or dismiss a rating by call id with a bool
 * result, and dismiss the incoming call notification.
 */
using TORRINOR.Mobile.Domain.Api.Models.Call;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.Domain.Services.Interfaces
{
    public interface ICallService
    {
        Task<List<CallDTO>> GetCalls();

        Task<bool> SendRating(int callId, int callQuality, int peerRate);

        Task<bool> DismissRating(int callId);

        void DismissIncomingCallNotification();
    }
}
