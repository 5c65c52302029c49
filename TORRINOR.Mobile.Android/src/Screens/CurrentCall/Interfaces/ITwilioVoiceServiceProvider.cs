/*
 * Gives access to the Twilio voice service instance held by the implementer.
 */
using TORRINOR.Mobile.Android.Services.Twilio;

namespace TORRINOR.Mobile.Android.Screens.CurrentCall.Interfaces
{
    public interface ITwilioVoiceServiceProvider
    {
        TwilioVoiceService TwilioVoiceService { get; }
    }
}
