/*
 * Finer call states numbered 1 to 8, including a direct-GSM variant of interpreter connected.
 */
namespace TORRINOR.Mobile.Domain.Models
{
    public enum CallSubStatusEnum
    {
        AwaitingForInterpreter = 1,
        InterpreterConnected = 2,
        Ringing = 3,
        InProgress = 4,
        CompletedSuccessfully = 5,
        CompletedWithIssues = 6,
        Finalized = 7,
        DirectGsmInterpreterConnected = 8,
    }
}
