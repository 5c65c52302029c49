/*
 * Handles Firebase messaging tokens and incoming data messages. Initialize fetches the current
 * instance token and hands it to UpdateFirebaseToken. That method stores the token through the
 * push notification service and queues UpdateOneSignalPlayerIdWorker to run once a network
 * connection is available. MessageReceived reads the title and alert, looks into the "a" object
 * inside the JSON "custom" field, and drops messages addressed to another user account. It then
 * either dispatches by notification type or shows a generic notification. Exceptions in Initialize
 * and MessageReceived are logged and reported to analytics instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Extensions;
using AndroidX.Work;
using Firebase.Iid;
using TORRINOR.Mobile.Common;
using TORRINOR.Mobile.Common.Enums;
using TORRINOR.Mobile.Android.Notifications;
using TORRINOR.Mobile.Domain.Notifications;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Domain.Services.SignalR.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Helpers;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using Newtonsoft.Json.Linq;
using Object = Java.Lang.Object;
using TORRINOR.Mobile.Android.Services.Interfaces;

namespace TORRINOR.Mobile.Android.Services
{
    public class FirebaseNotificationService : Object, IFirebaseNotificationService
    {
        /// <summary>
        /// Generic, contact and appointment notifications all post under this id, so each new one
        /// replaces the one shown before.
        /// </summary>
        private const int GenericNotificationId = 0;

        private readonly IPushNotificationService _pushNotificationService;
        private readonly IUserService _userService;
        private readonly IIncomingCallNotifier _incomingCallNotifier;
        private readonly IConnectionController _connectionController;
        private readonly IAnalyticsService _analyticsService;

        public FirebaseNotificationService(IPushNotificationService pushNotificationService, IUserService userService, IIncomingCallNotifier incomingCallNotifier, IConnectionController connectionController, IAnalyticsService analyticsService)
        {
            _pushNotificationService = pushNotificationService;
            _userService = userService;
            _incomingCallNotifier = incomingCallNotifier;
            _connectionController = connectionController;
            _analyticsService = analyticsService;
        }

        public async Task Initialize()
        {
            try
            {
                // GetInstanceId returns a Play Services task, which AsAsync turns into an
                // awaitable task of the token result.
                var result = await FirebaseInstanceId.Instance.GetInstanceId().AsAsync<IInstanceIdResult>();
                if (result != null)
                {
                    UpdateFirebaseToken(result.Token);
                }
                else
                {
                    // A null result is only logged, and no token update is made.
                    LogHelper.Error("Error while obtaining FirebaseInstanceId");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                _analyticsService.TrackError(ex);
            }
        }

        public void UpdateFirebaseToken(string token)
        {
            LogHelper.Call("FirebaseNotificationService", "UpdateFirebaseToken");

            // The token is saved before the worker is queued.
            _pushNotificationService.SaveDevicePushNotificationIdForAndroidAndIOSVoipNotifications(token);

            // The Connected constraint makes WorkManager hold the job until a network is
            // available. If the worker returns Retry, WorkManager reschedules it.
            var constraints = new Constraints.Builder()
                .SetRequiredNetworkType(global::AndroidX.Work.NetworkType.Connected)
                .Build();

            var updateOneSignalPlayerIdWorkRequest = new OneTimeWorkRequest.Builder(typeof(UpdateOneSignalPlayerIdWorker))
                .SetConstraints(constraints)
                .Build();

            // Plain Enqueue is used, so each token update queues its own separate one-time run.
            WorkManager.Instance.Enqueue(updateOneSignalPlayerIdWorkRequest);
        }

        public void MessageReceived(Context context, IDictionary<string, string> data)
        {
            LogHelper.Call("FirebaseNotificationService", "MessageReceived", "Data: " + data.ToDebugString());

            try
            {
                // A missing title or alert becomes an empty string rather than failing.
                var messageTitle = data.ContainsKey("title") ? data["title"] : string.Empty;
                var messageBody = data.ContainsKey("alert") ? data["alert"] : string.Empty;

                // data[alert] contains either JSON string or just a message, then check for it
                if (JsonHelper.TryParse(messageBody, out var alertJson) && alertJson.ContainsKey("body"))
                {
                    // Example: an alert of {"body":"Hello"} yields "Hello", while plain text such
                    // as "Hello" is used as it is.
                    messageBody = alertJson.Value<string>("body");
                }

                // A missing "custom" key, or text that is not a JSON object, throws and lands in
                // the catch below. A missing "a" gives null, which leads to the generic
                // notification.
                var notificationData = JObject.Parse(data["custom"])["a"];

                if (notificationData != null)
                {
                    // If notification is not for the current user bypass processing
                    int? currentUserAccountId = notificationData.Value<int?>("userAccountId");
                    // A message without userAccountId is processed for anyone. A message with an
                    // id while no user is signed in compares against null and is dropped.
                    if (currentUserAccountId.HasValue && currentUserAccountId != _userService.CurrentUser?.UserAccountId)
                    {
                        return;
                    }

                    // If notification has a type, then processes it, otherwise display a generic notification
                    string notificationTypeText = notificationData.Value<string>("notificationType");
                    if (!string.IsNullOrEmpty(notificationTypeText))
                    {
                        // A type name that doesn't parse ends processing without showing anything.
                        if (!Enum.TryParse(notificationTypeText, out NotificationTypeEnum notificationType))
                        {
                            return;
                        }

                        switch (notificationType)
                        {
                            case NotificationTypeEnum.IncomingCall:
                                {
                                    // Incoming calls are acted on only in the interpreter
                                    // application type; in other types the message is ignored.
                                    if (ApplicationSettings.ApplicationType == ApplicationType.Interpreter)
                                    {
                                        var callId = notificationData.Value<int?>("callId");
                                        var isVideo = notificationData.Value<bool?>("isVideo");
                                        // A missing callId defaults to 0 and a missing isVideo to
                                        // false. The connection is restored only after the call
                                        // notification has been requested.
                                        _incomingCallNotifier.ShowIncomingCallNotification(callId ?? 0, messageBody, isVideo ?? false);
                                        _connectionController.RestoreConnection();
                                    }
                                    break;
                                }
                            case NotificationTypeEnum.Poke:
                                {
                                    if (ApplicationSettings.ApplicationType == ApplicationType.Interpreter)
                                    {
                                        // A poke shows nothing; it queues one heartbeat run, held
                                        // until a network connection is available.
                                        var constraints = new Constraints.Builder()
                                            .SetRequiredNetworkType(global::AndroidX.Work.NetworkType.Connected)
                                            .Build();

                                        var heartbeatWorkRequest = new OneTimeWorkRequest.Builder(typeof(HeartbeatWorker))
                                            .SetConstraints(constraints)
                                            .Build();

                                        WorkManager.Instance.Enqueue(heartbeatWorkRequest);
                                    }
                                    break;
                                }
                            case NotificationTypeEnum.AddedAsAContact:
                                {
                                    var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                                    notificationManager.Notify(GenericNotificationId, NotificationFactory.CreateNotification(context, messageTitle, messageBody));
                                    break;
                                }
                            case NotificationTypeEnum.Appointment:
                                {
                                    var appointmentId = notificationData.Value<int?>("appointmentId");
                                    // Without an appointmentId, no notification is posted for
                                    // appointment messages.
                                    if (!appointmentId.HasValue)
                                        return;
                                    var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                                    notificationManager.Notify(GenericNotificationId, NotificationFactory.CreateAppointmentNotification(context, messageTitle, messageBody, appointmentId.Value));
                                    break;
                                }
                            case NotificationTypeEnum.AppointmentNote:
                                {
                                    var appointmentId = notificationData.Value<int?>("appointmentId");
                                    if (!appointmentId.HasValue)
                                        return;
                                    var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                                    notificationManager.Notify(GenericNotificationId, NotificationFactory.CreateAppointmentNoteNotification(context, messageTitle, messageBody, appointmentId.Value));
                                    break;
                                }                                
                        }
                    }
                    else
                    {
                        var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                        notificationManager.Notify(GenericNotificationId, NotificationFactory.CreateNotification(context, messageTitle, messageBody));
                    }
                }
                else
                {
                    var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                    notificationManager.Notify(GenericNotificationId, NotificationFactory.CreateNotification(context, messageTitle, messageBody));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                // The raw payload is attached to the error report so the failing message can be
                // inspected.
                _analyticsService.TrackError(ex, new Dictionary<string, string>()
                {
                    {"json", data.ToDebugString()}
                });
            }
        }
    }
}
