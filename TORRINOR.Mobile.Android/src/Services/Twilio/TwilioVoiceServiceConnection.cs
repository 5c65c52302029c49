/*
 * Binds a context to the voice service and turns the returned binder into a direct service
 * reference, which it raises through ServiceConnected. Open binds with AutoCreate, creating the
 * service if needed, and Close unbinds. ServiceDisconnected passes the last known instance before
 * it is forgotten.
 */
using System;
using Android.Content;
using Android.OS;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using Object = Java.Lang.Object;

namespace TORRINOR.Mobile.Android.Services.Twilio
{
    public class TwilioVoiceServiceConnection : Object, IServiceConnection
    {
        public event Action<TwilioVoiceService> ServiceConnected;
        public event Action<TwilioVoiceService> ServiceDisconnected;
        
        private TwilioVoiceService _service;
        
        public void Open(Context context)
        {
            LogHelper.Call(nameof(TwilioVoiceServiceConnection), nameof(Open));

            var serviceIntent = new Intent(context, typeof(TwilioVoiceService));
            context.BindService(serviceIntent, this, Bind.AutoCreate);
        }

        public void Close(Context context)
        {
            LogHelper.Call(nameof(TwilioVoiceServiceConnection), nameof(Close));

            context.UnbindService(this);
        }
        
        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            LogHelper.Call(nameof(TwilioVoiceServiceConnection), nameof(OnServiceConnected), $"Binder: {service}");

            // A binder of any other type raises no event and leaves _service unchanged.
            if (service is TwilioVoiceServiceBinder binder)
            {
                _service = binder.Service;
                ServiceConnected?.Invoke(_service);
            }
        }
        
        /// <summary>
        /// Android calls this when the service is lost unexpectedly, not on Close. Subscribers
        /// still get the old instance, which is null if no connection ever succeeded.
        /// </summary>
        public void OnServiceDisconnected(ComponentName name)
        {
            LogHelper.Call(nameof(TwilioVoiceServiceConnection), nameof(OnServiceDisconnected));
            
            ServiceDisconnected?.Invoke(_service);
            _service = null;
        }
    }
}
