/*
 * Names the client's call states: values 0 to 4 form one run, and 1001 to 1004 a second.
 */
namespace TORRINOR.Mobile.UIController.Controllers
{
    public enum ClientCallerStateEnum
    {
        Offline = 0,
        Connecting = 1,
        Online = 2,
        Calling = 3,
        InProgress = 4,
        HangingUp = 1001,
        MakingCall = 1002,
        Searching = 1003,
        PersistentRolloverAvailable = 1004
    }
}
