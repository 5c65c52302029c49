/*
 * Sends or dismisses a call's rating; InterpreterCallStateManager hands it to the call-rating
 * dialog.
 */
using TORRINOR.Mobile.Domain.Api.Models.Call;
using System.Threading.Tasks;

namespace TORRINOR.Mobile.UIController.Controllers.Interfaces
{
    public interface ICallRatingController
    {
        Task SendRating(int callId, int callQuality, int peerRate);

        Task DismissRating(int callId);
    }
}
