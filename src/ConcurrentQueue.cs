using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;

namespace SBFastGraphics.Internal
{
    /// <summary>
    /// An implementation of blocking-queue.
    /// </summary>
    /// <typeparam name="T">The type of object to queue.</typeparam>
    internal sealed class ConcurrentQueue<T> : BaseDisposable
    {
        private const int InitialSize = 128;

        /// <summary>
        /// A single clock, started once per closed generic type, lets timed waits measure elapsed
        /// milliseconds without reading wall-clock time.
        /// </summary>
        private static readonly Stopwatch s_timer;

        private readonly object m_lock = new object();

        private volatile Queue<T> m_queue = new Queue<T>(InitialSize);
        private volatile bool m_isTerminated;

        static ConcurrentQueue()
        {
            s_timer = new Stopwatch();
            s_timer.Start();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is terminated.
        /// </summary>
        /// <value><c>true</c> if this instance is terminated; otherwise, <c>false</c>.</value>
        public bool IsTerminated
        {
            get { return m_isTerminated; }
        }

        /// <summary>
        /// Enqueues the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> is added to queue, <c>false</c> otherwise.</returns>
        public bool Enqueue(T value)
        {
            lock (m_lock)
            {
                if (m_isTerminated)
                {
                    return false;
                }

                m_queue.Enqueue(value);
                // Wakes one thread blocked in the timed DetachQueue; without it a waiter would
                // sleep until its timeout.
                Monitor.Pulse(m_lock);

                return true;
            }
        }

        /// <summary>
        /// Detaches and prepares the queue for batch processing.
        /// </summary>
        /// <param name="queue">The queue output.</param>
        /// <returns>true if there are items in queue, false otherwise.</returns>
        private bool DetachQueue_NoLock(out Queue<T> queue)
        {
            // The whole backlog is handed over and a fresh queue swapped in, so consumers drain a
            // batch without holding the lock.
            if (m_queue.Count > 0)
            {
                queue = m_queue;
                m_queue = new Queue<T>(InitialSize);
                return true;
            }

            queue = null;
            return false;
        }

        /// <summary>
        /// Detaches and prepares the queue for batch processing.
        /// </summary>
        /// <param name="queue">The queue output.</param>
        /// <returns>true if there are items in queue, false otherwise.</returns>
        public bool DetachQueue(out Queue<T> queue)
        {
            lock (m_lock)
            {
                return DetachQueue_NoLock(out queue);
            }
        }

        /// <summary>
        /// Detaches and prepares the queue for batch processing. Blocks if empty.
        /// </summary>
        /// <param name="timeoutInMilliseconds">The timeout in milliseconds.</param>
        /// <param name="queue">The queue output.</param>
        /// <returns>true if there are items in queue, false if it times out.</returns>
        public bool DetachQueue(int timeoutInMilliseconds, out Queue<T> queue)
        {
            lock (m_lock)
            {
                if (DetachQueue_NoLock(out queue))
                {
                    return true;
                }

                // Deadline arithmetic: with start 1000 and timeout 50, stop is 1050; a wake at
                // 1020 waits again for only 30 ms more.
                var startTime = s_timer.ElapsedMilliseconds;
                var time = startTime;
                var stopTime = timeoutInMilliseconds + startTime;

                // Monitor.Wait returns false on timeout, which ends the loop; a wake that finds
                // the queue empty, because another consumer took it, recomputes the remaining time
                // and waits again.
                while (stopTime > time && Monitor.Wait(m_lock, (int)(stopTime - time)))
                {
                    if (DetachQueue_NoLock(out queue))
                    {
                        return true;
                    }

                    time = s_timer.ElapsedMilliseconds;
                }

                return false;
            }
        }

        /// <summary>
        /// Flushes the queue and terminates it with the given messages.
        /// </summary>
        /// <param name="terminateMessages">The termination messages.</param>
        public void FlushAndTerminateQueue(params T[] terminateMessages)
        {
            lock (m_lock)
            {
                // After this Enqueue always returns false, so the termination messages stay the
                // last items a consumer sees.
                m_isTerminated = true;
                m_queue.Clear();

                foreach (var t in terminateMessages)
                {
                    m_queue.Enqueue(t);
                }
                // Wakes the threads blocked in the timed DetachQueue, as Enqueue does.
                Monitor.PulseAll(m_lock);
            }
        }

        /// <summary>
        /// Performs the actual disposing operation.
        /// </summary>
        protected override void OnDispose()
        {
            // Terminates with no messages, so blocked consumers time out empty and producers are
            // refused.
            FlushAndTerminateQueue();
        }
    }
}
