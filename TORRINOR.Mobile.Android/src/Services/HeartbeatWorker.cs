/*
 * Runs as a WorkManager job that performs app setup and sends one online heartbeat, waiting for
 * the result. A false result returns Retry, so WorkManager schedules another attempt.
 */
using AndroidX.Work;
using Android.Content;
using TORRINOR.Mobile.Infrastructure.Common.IoC;
using TORRINOR.Mobile.Domain.Services.Interfaces;
using TORRINOR.Mobile.Infrastructure.Common.Log;

namespace TORRINOR.Mobile.Android.Services
{
    public class HeartbeatWorker : Worker
    {
        public HeartbeatWorker(Context context, WorkerParameters workerParams)
            : base(context, workerParams)
        {
        }

        public override ListenableWorker.Result DoWork()
        {
            Initialization.InitialSetup(ApplicationContext);

            LogHelper.Call("HeartbeatWorker", "DoWork");

            var heartbeatService = IoCHelper.Resolve<IHeartbeatService>();
            // .Result blocks only the worker's background thread. If the task faults, an
            // AggregateException propagates out of DoWork.
            var sendHeartbeatResult = heartbeatService.HeartbeatOnline().Result;

            return sendHeartbeatResult ? ListenableWorker.Result.InvokeSuccess() : ListenableWorker.Result.InvokeRetry();
        }
    }
}
