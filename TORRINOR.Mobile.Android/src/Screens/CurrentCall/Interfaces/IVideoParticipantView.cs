/*
 * A disposable view that shows one participant's video. Callers can set the participant, its image
 * URL, a privacy mode and a network quality value.
 */
using System;
using LorlaRio;

namespace TORRINOR.Mobile.Android.Screens.CurrentCall.Interfaces
{
    public interface IVideoParticipantView : IDisposable
    {
        IBLParticipant Participant { get; }
        VideoView VideoView { get; }

        void SetParticipant(IBLParticipant participant);
        void SetImageUrl(string url);

        void SetPrivacyMode(bool enable);

        void SetNetworkQuality(int networkQuality);
    }
}
