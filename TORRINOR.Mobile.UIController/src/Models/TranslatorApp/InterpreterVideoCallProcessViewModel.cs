/*
 * Extends the interpreter call-process view model for video calls. It relays the call service's
 * VideoClientIsReady notification as its own RemoteVideoClientIsReady event and logs each relay
 * under Tag. The subscription is made in the constructor and removed both in FinishCall and in
 * Destroy; whichever runs first detaches the handler, and the second removal does nothing.
 */
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.Common.ProcessManager.Interfaces;
using TORRINOR.Mobile.UIController.Controllers;
using TORRINOR.Mobile.UIController.Controllers.Interfaces;
using TORRINOR.Mobile.UIController.Models.Base;
using System;
using Xamarin.Essentials;

namespace TORRINOR.Mobile.UIController.Models.TranslatorApp
{
    public class InterpreterVideoCallProcessViewModel : InterpreterCallProcessViewModel
    {
        /// <summary>
        /// Used as the log category when the ready notification is relayed.
        /// </summary>
        public override string Tag => nameof(InterpreterVideoCallProcessViewModel);

        private readonly IInterpreterCallService _interpreterCallService;

        /// <summary>
        /// Raised with this view model as sender and empty arguments each time the call service
        /// reports its video client ready.
        /// </summary>
        public event EventHandler RemoteVideoClientIsReady;

        public InterpreterVideoCallProcessViewModel(
            IValidationContainer validationContainer,
            IDialogStorage dialogs,
            IInterpreterCallService interpreterCallService,
            IChatService chatService,
            IUserService userService,
            ILogService logService,
            IProcessStorage processStorage,
            IAppInfoService appInfoService,
            IInterpreterCallStateManager interpreterCallStateManager,
            IUserServiceAuthController userServiceAuthController,
            IThirdPartyCallingService thirdPartyCallingService,
            IPhoneNumberService phoneNumberService,
            IImageStoreInfoService imageStoreInfoService)
            : base(
                validationContainer,
                dialogs,
                interpreterCallService,
                chatService,
                userService,
                logService,
                processStorage,
                appInfoService,
                interpreterCallStateManager,
                userServiceAuthController,
                thirdPartyCallingService,
                phoneNumberService,
                imageStoreInfoService)
        {
            _interpreterCallService = interpreterCallService;
            _interpreterCallService.VideoClientIsReady += InterpreterSignalRServiceOnVideoClientIsReady;
        }

        public override void FinishCall(bool sendHangup)
        {
            // Detaching before base.FinishCall means a ready notification that arrives during or
            // after the hang-up is no longer forwarded.
            _interpreterCallService.VideoClientIsReady -= InterpreterSignalRServiceOnVideoClientIsReady;

            base.FinishCall(sendHangup);
        }

        public override void Destroy()
        {
            _interpreterCallService.VideoClientIsReady -= InterpreterSignalRServiceOnVideoClientIsReady;

            base.Destroy();
        }

        private void InterpreterSignalRServiceOnVideoClientIsReady(object sender, EventArgs e)
        {
            LogHelper.Call(Tag, nameof(InterpreterSignalRServiceOnVideoClientIsReady));

            // With no subscribers, the notification is only logged.
            RemoteVideoClientIsReady?.Invoke(this, EventArgs.Empty);
        }
    }
}
