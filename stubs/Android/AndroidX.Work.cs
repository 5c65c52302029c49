// Stand-in for AndroidX.Work (WorkManager): an enqueued request runs its worker once on a
// background thread; a worker asking to retry runs again after a back-off (10 s, doubling, at most
// 5 h). Constraints are met (the phone is online).
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace AndroidX.Work
{
    /// <summary>
    /// Work lives only in memory as Task.Delay continuations, so unlike WorkManager nothing
    /// survives a process restart, and each run gets a new, empty WorkerParameters.
    /// </summary>
    public enum NetworkType
    {
        Connected = 1,
    }

    public class Constraints : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder SetRequiredNetworkType(NetworkType networkType) => this;
            public Constraints Build() => new Constraints();
        }
    }

    public class WorkerParameters : Java.Lang.Object
    {
    }

    public abstract class ListenableWorker : Java.Lang.Object
    {
        protected ListenableWorker(Context context, WorkerParameters workerParams) { ApplicationContext = context; }

        public Context ApplicationContext { get; }

        public class Result : Java.Lang.Object
        {
            internal bool Retry;

            public static Result InvokeSuccess() => new Result();
            public static Result InvokeRetry() => new Result { Retry = true };
        }
    }

    public abstract class Worker : ListenableWorker
    {
        protected Worker(Context context, WorkerParameters workerParams) : base(context, workerParams) { }

        public abstract Result DoWork();
    }

    public abstract class WorkRequest : Java.Lang.Object
    {
        internal Type WorkerType;
    }

    public class OneTimeWorkRequest : WorkRequest
    {
        public class Builder : Java.Lang.Object
        {
            readonly Type workerType;

            public Builder(Type workerType) { this.workerType = workerType; }

            public Builder SetConstraints(Constraints constraints) => this;
            public OneTimeWorkRequest Build() => new OneTimeWorkRequest { WorkerType = workerType };
        }
    }

    public class WorkManager : Java.Lang.Object
    {
        public static WorkManager Instance { get; } = new WorkManager();

        public void Enqueue(WorkRequest request) => Run(request, TimeSpan.Zero);

        static void Run(WorkRequest request, TimeSpan delay) => Task.Delay(delay).ContinueWith(_ =>
        {
            // WorkManager runs any ListenableWorker, but here only Worker subclasses run; any
            // other worker type fails this cast.
            var worker = (Worker)Activator.CreateInstance(request.WorkerType, Application.Context, new WorkerParameters());
            if (worker.DoWork().Retry)
                Run(request, TimeSpan.FromSeconds(Math.Min(Math.Max(10, delay.TotalSeconds * 2), 5 * 3600)));
        });
    }
}
