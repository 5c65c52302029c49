// Stand-in for Xamarin.Essentials.MainThread: the device's UI thread is one dedicated thread that runs
// posted work in order. The Android stand-in posts its Looper and Handler work here as well.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly Thread thread = StartThread();

        static Thread StartThread()
        {
            var uiThread = new Thread(() =>
            {
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    try { action(); }
                    catch (Exception e) { Console.Error.WriteLine("UI thread: " + e); }
                }
            }) { IsBackground = true, Name = "main" };
            uiThread.Start();
            return uiThread;
        }

        public static bool IsMainThread => Thread.CurrentThread == thread;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                queue.Add(action);
        }

        /// <summary>Queues the action behind all posted work, even from the UI thread itself.</summary>
        public static void Post(Action action) => queue.Add(action);
    }
}
