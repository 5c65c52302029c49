using System;
using Android.Runtime;
using Java.Interop;

namespace Calmemex.Webrtc.Audio
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='calmemex.webrtc.audio']/interface[@name='AudioDeviceModule']"
	[Register("calmemex/webrtc/audio/AudioDeviceModule", "", "Calmemex.Webrtc.Audio.IAudioDeviceModuleInvoker")]
	public unsafe interface IAudioDeviceModule : IJavaObject, IDisposable, IJavaPeerable
	{
		/// <summary>
		/// '()J' yields the pointer as a 64-bit long, wide enough for a native address on either
		/// word size. The two mute setters each take a single Java boolean '(Z)'.
		/// </summary>
		long NativeAudioDeviceModulePointer {
			// .method public abstract getNativeAudioDeviceModulePointer()J
			// .end method
			[Register("getNativeAudioDeviceModulePointer", "()J", "GetGetNativeAudioDeviceModulePointerHandler:Calmemex.Webrtc.Audio.IAudioDeviceModuleInvoker, LorlaRio.Android")]
			get;
		}
		
		// .method public abstract release()V
		// .end method
		[Register("release", "()V", "GetReleaseHandler:Calmemex.Webrtc.Audio.IAudioDeviceModuleInvoker, LorlaRio.Android")]
		unsafe void Release();
		// .method public abstract setMicrophoneMute(Z)V
		// .end method
		[Register("setMicrophoneMute", "(Z)V", "GetSetMicrophoneMute_ZHandler:Calmemex.Webrtc.Audio.IAudioDeviceModuleInvoker, LorlaRio.Android")]
		unsafe void SetMicrophoneMute(bool p0);
		// .method public abstract setSpeakerMute(Z)V
		// .end method
		[Register("setSpeakerMute", "(Z)V", "GetSetSpeakerMute_ZHandler:Calmemex.Webrtc.Audio.IAudioDeviceModuleInvoker, LorlaRio.Android")]
		unsafe void SetSpeakerMute(bool p0);
	}
}
