/*
 * Reports queued validation errors by draining the shared validation container, which is resolved
 * from the IoC container on each call. CheckOrShowError returns true when nothing is queued.
 * Otherwise it takes the messages, empties the container so the same errors are not reported
 * twice, and always returns false. It may also show a dialog: one with a retry option when a retry
 * action is given, or a plain one otherwise.
 */
using System;
using System.Collections.Generic;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.UIController.Models.Dialogs;

namespace TORRINOR.Mobile.UIController.Helpers
{
    public static class ValidationHelper
    {
        /// <summary>
        /// Returns true only when a container resolves and reports empty, in which case it is
        /// cleared; a missing or non-empty container returns false untouched.
        /// </summary>
        public static bool ClearOldErrors()
        {
            var validationContainer = IoCHelper.Resolve<IValidationContainer>();
            if (validationContainer?.IsEmpty != true)
                return false;

            validationContainer.Clear();
            return true;
        }

        public static bool CheckOrShowError(Action okAction = null, Action retryAction = null, bool showUnauthenticated = false, bool showModal = true)
        {
            var validationContainer = IoCHelper.Resolve<IValidationContainer>();
            if (validationContainer == null || validationContainer.IsEmpty)
                return true;

            IList<IValidationMessage> messages = validationContainer.GetMessages();
            validationContainer.Clear();

            // A caller that asks for no modal gets the result without a dialog.
            if (!showModal)
            {
                return false;
            }

            // On Android, an unauthenticated user sees no dialog unless the caller passes
            // showUnauthenticated, but the messages were already cleared above.
            if (ApplicationSettings.DeviceType == DeviceType.Android
                && !IoCHelper.Resolve<IUserService>().IsAuthenticated
                && !showUnauthenticated)
            {
                return false;
            }

            if (retryAction != null)
            {
                ActionFailedDialogModel.Create().Show(messages, retryAction, okAction);
            }
            else
            {
                ValidationErrorDialogModel.Create().Show(messages, okAction);
            }

            return false;
        }
    }
}
