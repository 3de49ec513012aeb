// Stand-in for the Android main looper: one UI thread with a SynchronizationContext that the host pumps.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace AndroidHost
{
    public sealed partial class UiThread : SynchronizationContext
    {
        public static readonly UiThread Instance = new UiThread();
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int pendingOperations;
        long lastPost = DateTime.UtcNow.Ticks;
        public int ThreadId { get; private set; } = -1;

        public bool IsCurrent => Thread.CurrentThread.ManagedThreadId == ThreadId;

        /// <summary>
        /// Callbacks run only when Run pumps this queue; the base SynchronizationContext posts them
        /// to the thread pool.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Exchange(ref lastPost, DateTime.UtcNow.Ticks);
            queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            // Off the UI thread this waits for Run to execute the callback; the base class runs it
            // at once on the caller.
            if (IsCurrent) { d(state); return; }
            using var done = new ManualResetEventSlim();
            Post(s => { try { d(s); } finally { done.Set(); } }, state);
            done.Wait();
        }

        public override void OperationStarted() => Interlocked.Increment(ref pendingOperations);
        public override void OperationCompleted() => Interlocked.Decrement(ref pendingOperations);
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs action on the UI thread (the calling thread) and pumps until the app has settled.</summary>
        public void Run(Action action, int quietMs = 300, int timeoutMs = 20000, Func<bool> until = null)
        {
            var old = Current;
            SetSynchronizationContext(this);
            ThreadId = Thread.CurrentThread.ManagedThreadId;
            try
            {
                if (action != null) Invoke(_ => action(), null);
                var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
                while (DateTime.UtcNow < deadline)
                {
                    if (queue.TryTake(out var item, 20)) { Invoke(item.Item1, item.Item2); continue; }
                    if (until != null) { if (until()) break; continue; }
                    var quiet = (DateTime.UtcNow.Ticks - Interlocked.Read(ref lastPost)) / TimeSpan.TicksPerMillisecond;
                    if (Volatile.Read(ref pendingOperations) <= 0 && quiet >= quietMs) break;
                }
            }
            finally { SetSynchronizationContext(old); }
        }

        static void Invoke(SendOrPostCallback d, object state)
        {
            try { d(state); }
            catch (Exception e) { Host.Crash(e); }
        }
    }
}
