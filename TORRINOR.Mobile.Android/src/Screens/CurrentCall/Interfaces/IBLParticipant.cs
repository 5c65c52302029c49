/*
 * Describes one call participant for the call screen. It gives identity, name, role and image,
 * dominant-speaker, audio and video state, the video track, and a mirror flag. It also says which
 * pin, mute and remove actions are offered and reports network quality. Video views are attached
 * and detached through AddVideoView and RemoveVideoView.
 */
using LorlaRio;

namespace TORRINOR.Mobile.Android.Screens.CurrentCall.Interfaces
{
    public interface IBLParticipant
    {
        string Identity { get; }

        int? ThirdPartyParticipantId { get; }

        /// <summary>
        /// A flag indicating if participant should be mirrored on screen
        /// </summary>
        bool MirrorMode { get; }
        string ImageUrl { get; }
        string Name { get; }
        string Role { get; }
        bool DominantSpeaker { get; }
        bool VideoEnabled { get; }
        bool AudioEnabled { get; }
        VideoTrack VideoTrack { get; }

        bool PinActionAvailable { get; }
        bool MuteActionAvailable { get; }
        bool RemoveActionAvailable { get; }

        int NetworkQuality { get; }

        void AddVideoView(IVideoParticipantView videoView);
        void RemoveVideoView(IVideoParticipantView videoView);
    }
}
