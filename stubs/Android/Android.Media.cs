// Stand-in for Android.Media: the audio manager keeps its mode and speaker settings (there is no
// sound); ringtones have a default uri; media players play nothing.
using System;
using Android.Runtime;

namespace Android.Media
{
    public enum Mode
    {
        Normal = 0,
        InCommunication = 3,
    }

    public enum Stream
    {
        VoiceCall = 0,
        Notification = 5,
    }

    public enum AudioFocus
    {
        GainTransient = 2,
    }

    public enum AudioFocusRequest
    {
        Failed = 0,
        Granted = 1,
    }

    public enum AudioUsageKind
    {
        VoiceCommunication = 2,
    }

    public enum AudioContentType
    {
        Speech = 1,
    }

    /// <summary>The phone's audio settings, shared by every AudioManager handle.</summary>
    public class AudioManager : Java.Lang.Object
    {
        static Mode mode;
        static bool speakerphoneOn;
        static bool microphoneMute;

        public Mode Mode { get => mode; set => mode = value; }
        public bool SpeakerphoneOn { get => speakerphoneOn; set => speakerphoneOn = value; }
        public bool MicrophoneMute { get => microphoneMute; set => microphoneMute = value; }

        /// <summary>
        /// Focus is always granted here, while Android can refuse or delay it when another app
        /// holds audio focus.
        /// </summary>
        public AudioFocusRequest RequestAudioFocus(AudioFocusRequestClass focusRequest) => AudioFocusRequest.Granted;
        public AudioFocusRequest RequestAudioFocus(IOnAudioFocusChangeListener l, Stream streamType, AudioFocus durationHint) => AudioFocusRequest.Granted;
        public AudioFocusRequest AbandonAudioFocus(IOnAudioFocusChangeListener l) => AudioFocusRequest.Granted;

        public interface IOnAudioFocusChangeListener : IJavaObject
        {
            void OnAudioFocusChange(AudioFocus focusChange);
        }
    }

    public class AudioAttributes : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder SetUsage(AudioUsageKind usage) => this;
            public Builder SetContentType(AudioContentType contentType) => this;
            public AudioAttributes Build() => new AudioAttributes();
        }
    }

    public class AudioFocusRequestClass : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder(AudioFocus focusGain) { }

            public Builder SetAudioAttributes(AudioAttributes attributes) => this;
            public Builder SetAcceptsDelayedFocusGain(bool acceptsDelayedFocusGain) => this;
            public Builder SetOnAudioFocusChangeListener(AudioManager.IOnAudioFocusChangeListener listener) => this;
            public AudioFocusRequestClass Build() => new AudioFocusRequestClass();
        }
    }

    /// <summary>Plays nothing: there is no sound.</summary>
    public class MediaPlayer : Java.Lang.Object
    {
        /// <summary>
        /// A player is returned for any resource id here; Android returns null when the resource
        /// cannot be prepared.
        /// </summary>
        public static MediaPlayer Create(Android.Content.Context context, int resid) => new MediaPlayer();

        public void Start() { }
        public void Stop() { }
        public void Release() { }
    }

    public enum RingtoneType
    {
        Notification = 2,
    }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant());
    }
}
