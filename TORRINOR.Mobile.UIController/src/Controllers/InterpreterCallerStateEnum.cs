/*
 * Interpreter call states, driven by InterpreterCallStateManager's state machine; HangingUp stands
 * apart at 1001.
 */
namespace TORRINOR.Mobile.UIController.Controllers
{
    public enum InterpreterCallerStateEnum
    {
        Offline = 0,
        Connecting = 1,
        Online = 2,
        Incoming = 3,
        Calling = 4,
        InProgress = 5,
        HangingUp = 1001
    }
}
