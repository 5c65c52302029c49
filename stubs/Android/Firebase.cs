// Stand-in for Firebase messaging: the app's FirebaseMessagingService is a service like the others;
// AndroidHost.Push hands it a push message and AndroidHost.NewToken a new token (the way FCM would); the instance id gives a
// token fixed for this phone's data folder.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Gms.Tasks;
using Android.Runtime;

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(string from, IDictionary<string, string> data) { From = from; Data = data; }

        public string From { get; }
        public IDictionary<string, string> Data { get; }
    }
}

namespace Firebase.Iid
{
    public interface IInstanceIdResult : IJavaObject
    {
        string Token { get; }
    }

    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The push token of this phone: made once and kept in its preferences.</summary>
        public Task GetInstanceId()
        {
            var preferences = Application.Context.GetSharedPreferences("firebase", FileCreationMode.Private);
            var token = preferences.GetString("token", null);
            if (token == null)
            {
                token = "fcm-" + Guid.NewGuid().ToString("N");
                preferences.Edit().PutString("token", token).Commit();
            }
            return new Task(new Result(token));
        }

        sealed class Result : Java.Lang.Object, IInstanceIdResult
        {
            public Result(string token) { Token = token; }
            public string Token { get; }
        }
    }
}
