/*
 * Keeps a concurrent queue bounded by dropping its oldest items. Each new item is enqueued first,
 * then items are dequeued from the front until Count is no more than Size.
 */
using System.Collections.Concurrent;

namespace TORRINOR.Mobile.Infrastructure.Common.Other
{
    public class FixedSizedQueue<T> : ConcurrentQueue<T>
    {
        private readonly object _syncObject = new object();

        public int Size { get; private set; }

        public FixedSizedQueue(int size)
        {
            Size = size;
        }

        /// <summary>
        /// This method hides the base Enqueue rather than overriding it, so only calls made through
        /// a FixedSizedQueue reference trim the queue.
        /// </summary>
        public new void Enqueue(T obj)
        {
            base.Enqueue(obj);
            lock (_syncObject)
            {
                // Example: with Size 3 holding a, b, c, enqueuing d first makes four items, then a
                // is dequeued, leaving b, c, d.
                while (Count > Size)
                {
                    TryDequeue(out _);
                }
            }
        }
    }
}
