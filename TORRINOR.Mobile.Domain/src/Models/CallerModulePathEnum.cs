/*
 * Codes for caller-module events and actions. Values 1 to 21 name call lifecycle events and
 * restore paths. Values from 1001 sit in a separate block under the manual-calls heading, which
 * keeps the two ranges apart.
 */
using System;

namespace TORRINOR.Mobile.Domain.Models
{
    public enum CallerModulePathEnum
    {
        Connected = 1,
        RestoreIncoming = 2,
        RestoreCalling = 3,
        RestoreInProgress = 4,

        /// <summary>
        /// No member has the value 5, so (CallerModulePathEnum)5 is an unnamed value.
        /// </summary>
        CallIncoming = 6,
        CallTakenByOther = 7,
        CallLost = 8,
        CallRefused = 9,
        CallAccepted = 10,
        [Obsolete("Direct GSM calls were removed")]
        DirectGsmCallIncoming = 11,
        CallConnected = 12,
        CallFailedToConnect = 13,
        CallCompletedSuccessfully = 14,
        CallCompletedWithIssues = 15,

        GoOffline = 16,
        IvrCallCompleted = 17,
        ScheduledCallsAvailableChanged = 18,
        CallSearchingForInterpreter = 19,
        CallMadeForInterpreter = 20,
        InControl = 21,

        // Manual calls
        Connect = 1001,
        HangUp = 1002,
        MakeCall = 1003,
        EnablePersistentRollover = 1004,
        /// <summary>
        /// Raised by the connection controller when the call-flow hub connection drops.
        /// </summary>
        CallFlowHubDisconnected = 1005
    }
}
