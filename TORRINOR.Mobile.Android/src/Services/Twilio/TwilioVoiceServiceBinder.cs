/*
 * Binder returned by OnBind that gives in-process clients a direct reference to the service
 * instance.
 */
using Android.OS;

namespace TORRINOR.Mobile.Android.Services.Twilio
{
    class TwilioVoiceServiceBinder : Binder
    {
        public TwilioVoiceService Service { get; private set; }

        public TwilioVoiceServiceBinder(TwilioVoiceService service)
        {
            Service = service;
        }
    }
}
