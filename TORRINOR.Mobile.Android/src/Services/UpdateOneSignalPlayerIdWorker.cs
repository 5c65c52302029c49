/*
 * Runs as a WorkManager job, queued by FirebaseNotificationService.UpdateFirebaseToken, that
 * performs app setup and asks the push notification service to update notification ids. A false
 * result returns Retry, so WorkManager tries again later.
 */
using AndroidX.Work;
using Android.Content;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;

namespace TORRINOR.Mobile.Android.Services
{
    public class UpdateOneSignalPlayerIdWorker : Worker
    {
        public UpdateOneSignalPlayerIdWorker(Context context, WorkerParameters workerParams)
            : base(context, workerParams)
        {
        }

        public override ListenableWorker.Result DoWork()
        {
            Initialization.InitialSetup(ApplicationContext);

            LogHelper.Call("UpdateOneSignalPlayerIdWorker", "DoWork");

            var pushNotificationService = IoCHelper.Resolve<IPushNotificationService>();
            // The call runs synchronously on the worker's background thread, and an exception
            // thrown here propagates out of DoWork.
            var updateNotificationIdsResult = pushNotificationService.UpdateNotificationIdsForAndroidAndIOSVoipNotifications();

            return updateNotificationIdsResult ? ListenableWorker.Result.InvokeSuccess() : ListenableWorker.Result.InvokeRetry();
        }
    }
}
