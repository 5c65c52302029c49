/*
 * Shared string ids for dialogs, grouped into client-side and interpreter-side sets plus one
 * ungrouped error dialog id. Each value is spelled the same as its constant's name, so an id can
 * be traced back to its constant.
 */
namespace TORRINOR.Mobile.UIController.Models.Dialogs
{
    public static class DialogIds
    {
        public const string TwilioErrorDialogId = "TwilioErrorDialogId";

        #region Client

        public const string FinishCallWithConfirmationDialogId = "FinishCallWithConfirmationDialogId";
        public const string VRIRolloverDialogId = "VRIRolloverDialogId";
        public const string InterpreterNotAvailableDialogId = "InterpreterNotAvailableDialogId";
        #endregion

        #region Interpreter

        public const string AcceptByInterpreterConfirmationDialogId = "AcceptByInterpreterConfirmationDialogId";
        public const string CancelParticipationWithConfirmationDialogId = "CancelParticipationWithConfirmationDialogId";
        public const string DeclineByInterpreterConfirmationDialogId = "DeclineByInterpreterConfirmationDialogId";
        public const string EndAppointmentConfirmationDialogId = "EndAppointmentConfirmationDialogId";
        public const string DeleteAppointmentExpenseConfirmationDialogId = "DeleteAppointmentExpenseConfirmationDialogId";
        #endregion
    }
}
