/*
 * Wraps a Java StatsReport and exposes its peer connection ID and four lists of candidate and
 * audio track statistics. Each getter invokes the matching Java method by name and signature
 * through the shared _members table. It then wraps the returned Java list or string for managed
 * use. Every getter is virtual and paired with a static callback and a lazily created delegate.
 * When a managed subclass overrides a property, Java calls to that getter reach the managed
 * override, and its result goes back to Java as a new reference.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace TwilioVoice
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.twilio.voice']/class[@name='StatsReport']"
	[global::Android.Runtime.Register ("com/twilio/voice/StatsReport", DoNotGenerateAcw=true)]
	public class StatsReport : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/twilio/voice/StatsReport", typeof (StatsReport));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Only wraps an existing Java object; no constructor here creates one from managed code.
		/// </summary>
		protected StatsReport (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Holds the callback delegate once it is created, so later requests reuse the same one.
		/// </summary>
		static Delegate cb_getIceCandidatePairStats;
#pragma warning disable 0169
		/// <summary>
		/// Named in the getter's Register attribute, which is how the runtime finds it when tying a
		/// managed override to the Java method.
		/// </summary>
		static Delegate GetGetIceCandidatePairStatsHandler ()
		{
			if (cb_getIceCandidatePairStats == null)
				cb_getIceCandidatePairStats = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetIceCandidatePairStats);
			return cb_getIceCandidatePairStats;
		}

		/// <summary>
		/// Runs when Java calls getIceCandidatePairStats on an object backed by a managed subclass.
		/// It finds the managed peer without taking over the this reference (DoNotTransfer), reads
		/// the possibly overridden property and returns the list as a new Java local reference.
		/// </summary>
		static IntPtr n_GetIceCandidatePairStats (IntPtr jnienv, IntPtr native__this)
		{
			return Android.Runtime.JavaList<global::TwilioVoice.IceCandidatePairStats>.ToLocalJniHandle (global::Java.Lang.Object.GetObject<TwilioVoice.StatsReport> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).IceCandidatePairStats);
		}
#pragma warning restore 0169

		public virtual unsafe global::System.Collections.Generic.IList<global::TwilioVoice.IceCandidatePairStats> IceCandidatePairStats {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='StatsReport']/method[@name='getIceCandidatePairStats' and count(parameter)=0]"
			[Register ("getIceCandidatePairStats", "()Ljava/util/List;", "GetGetIceCandidatePairStatsHandler")]
			get {
				const string __id = "getIceCandidatePairStats.()Ljava/util/List;";
				try {
					// The ID pairs the Java method name with its signature; null arguments match
					// the empty parameter list.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// TransferLocalRef lets the JavaList wrapper take over the returned reference,
					// so it is not deleted here.
					return global::Android.Runtime.JavaList<global::TwilioVoice.IceCandidatePairStats>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_getIceCandidateStats;
#pragma warning disable 0169
		static Delegate GetGetIceCandidateStatsHandler ()
		{
			if (cb_getIceCandidateStats == null)
				cb_getIceCandidateStats = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetIceCandidateStats);
			return cb_getIceCandidateStats;
		}

		static IntPtr n_GetIceCandidateStats (IntPtr jnienv, IntPtr native__this)
		{
			// Follows the same path as the candidate-pair callback, for the candidate list.
			return Android.Runtime.JavaList<global::TwilioVoice.IceCandidateStats>.ToLocalJniHandle (global::Java.Lang.Object.GetObject<TwilioVoice.StatsReport> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).IceCandidateStats);
		}
#pragma warning restore 0169

		public virtual unsafe global::System.Collections.Generic.IList<global::TwilioVoice.IceCandidateStats> IceCandidateStats {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='StatsReport']/method[@name='getIceCandidateStats' and count(parameter)=0]"
			[Register ("getIceCandidateStats", "()Ljava/util/List;", "GetGetIceCandidateStatsHandler")]
			get {
				const string __id = "getIceCandidateStats.()Ljava/util/List;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// Elements of the returned list surface as IceCandidateStats wrappers when
					// they are read.
					return global::Android.Runtime.JavaList<global::TwilioVoice.IceCandidateStats>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_getLocalAudioTrackStats;
#pragma warning disable 0169
		static Delegate GetGetLocalAudioTrackStatsHandler ()
		{
			if (cb_getLocalAudioTrackStats == null)
				cb_getLocalAudioTrackStats = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetLocalAudioTrackStats);
			return cb_getLocalAudioTrackStats;
		}

		static IntPtr n_GetLocalAudioTrackStats (IntPtr jnienv, IntPtr native__this)
		{
			return Android.Runtime.JavaList<global::TwilioVoice.LocalAudioTrackStats>.ToLocalJniHandle (global::Java.Lang.Object.GetObject<TwilioVoice.StatsReport> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).LocalAudioTrackStats);
		}
#pragma warning restore 0169

		public virtual unsafe global::System.Collections.Generic.IList<global::TwilioVoice.LocalAudioTrackStats> LocalAudioTrackStats {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='StatsReport']/method[@name='getLocalAudioTrackStats' and count(parameter)=0]"
			[Register ("getLocalAudioTrackStats", "()Ljava/util/List;", "GetGetLocalAudioTrackStatsHandler")]
			get {
				// This getter calls into Java; when a subclass overrides it, Java calls arrive at
				// n_GetLocalAudioTrackStats instead.
				const string __id = "getLocalAudioTrackStats.()Ljava/util/List;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return global::Android.Runtime.JavaList<global::TwilioVoice.LocalAudioTrackStats>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_getPeerConnectionId;
#pragma warning disable 0169
		static Delegate GetGetPeerConnectionIdHandler ()
		{
			if (cb_getPeerConnectionId == null)
				cb_getPeerConnectionId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPeerConnectionId);
			return cb_getPeerConnectionId;
		}

		static IntPtr n_GetPeerConnectionId (IntPtr jnienv, IntPtr native__this)
		{
			// Converts the managed string into a new Java string for the Java caller.
			return JNIEnv.NewString (global::Java.Lang.Object.GetObject<TwilioVoice.StatsReport> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).PeerConnectionId);
		}
#pragma warning restore 0169

		public virtual unsafe string PeerConnectionId {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='StatsReport']/method[@name='getPeerConnectionId' and count(parameter)=0]"
			[Register ("getPeerConnectionId", "()Ljava/lang/String;", "GetGetPeerConnectionIdHandler")]
			get {
				const string __id = "getPeerConnectionId.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// GetString reads the Java string into a managed string and releases its local
					// reference under TransferLocalRef.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		static Delegate cb_getRemoteAudioTrackStats;
#pragma warning disable 0169
		static Delegate GetGetRemoteAudioTrackStatsHandler ()
		{
			if (cb_getRemoteAudioTrackStats == null)
				cb_getRemoteAudioTrackStats = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRemoteAudioTrackStats);
			return cb_getRemoteAudioTrackStats;
		}

		static IntPtr n_GetRemoteAudioTrackStats (IntPtr jnienv, IntPtr native__this)
		{
			// Uses the same routing as the other list callbacks: the managed override's result
			// goes back to Java as a list reference.
			return Android.Runtime.JavaList<global::TwilioVoice.RemoteAudioTrackStats>.ToLocalJniHandle (global::Java.Lang.Object.GetObject<TwilioVoice.StatsReport> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).RemoteAudioTrackStats);
		}
#pragma warning restore 0169

		public virtual unsafe global::System.Collections.Generic.IList<global::TwilioVoice.RemoteAudioTrackStats> RemoteAudioTrackStats {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.twilio.voice']/class[@name='StatsReport']/method[@name='getRemoteAudioTrackStats' and count(parameter)=0]"
			[Register ("getRemoteAudioTrackStats", "()Ljava/util/List;", "GetGetRemoteAudioTrackStatsHandler")]
			get {
				const string __id = "getRemoteAudioTrackStats.()Ljava/util/List;";
				try {
					// Invoked through the shared _members table, which calls the Java method on
					// this object's handle.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return global::Android.Runtime.JavaList<global::TwilioVoice.RemoteAudioTrackStats>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

	}
}
