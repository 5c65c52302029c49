/*
 * Exposes the interpreter's current call info and machine state alongside the shared call events.
 */
using TORRINOR.Mobile.Domain.Models;

namespace TORRINOR.Mobile.UIController.Controllers.Interfaces
{
    public interface IInterpreterCallStateManager : IAppCallStateManager
    {
        InterpreterCallInfoModel CallInfo { get; }

        InterpreterCallerStateEnum State { get; }
    }
}
