// Stands in for the Android main thread's Looper and message queue: one queue of timed callbacks that the host runs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.StandIn
{
    /// <summary>
    /// The main thread's queue. Handler-style posts, Forms' BeginInvokeOnMainThread and StartTimer, activity and
    /// service life cycles and awaits on the main thread all land here. The host calls RunPending, Advance or Wait on
    /// the main thread to run what is due. The clock is real time plus the time skipped with Advance.
    /// </summary>
    public static class MainLoop
    {
        private static readonly object Gate = new object();
        private static readonly List<Item> Queue = new List<Item>();
        private static readonly Stopwatch Watch = Stopwatch.StartNew();
        private static TimeSpan skipped;
        private static long sequence;

        private sealed class Item
        {
            public TimeSpan Due;
            public long Sequence;
            public Action Action;
        }

        /// <summary>The thread that runs the queue; set by Attach (Forms.Init attaches the first thread that calls it).</summary>
        public static Thread MainThread { get; private set; }

        public static bool IsMainThread => Thread.CurrentThread == MainThread;

        /// <summary>The loop's clock: time since start, including the time skipped with Advance.</summary>
        public static TimeSpan Now
        {
            get
            {
                lock (Gate)
                {
                    return Watch.Elapsed + skipped;
                }
            }
        }

        /// <summary>Callbacks waiting, due or not.</summary>
        public static int PendingCount
        {
            get
            {
                lock (Gate)
                {
                    return Queue.Count;
                }
            }
        }

        /// <summary>Makes the calling thread the main thread, with a synchronization context that posts to the queue.</summary>
        public static void Attach()
        {
            MainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LoopSynchronizationContext());
        }

        internal static void AttachIfNeeded()
        {
            if (MainThread == null)
            {
                Attach();
            }
        }

        public static void Post(Action action) => PostDelayed(action, TimeSpan.Zero);

        /// <summary>Queues the action to run once the delay has passed; the result cancels it.</summary>
        public static object PostDelayed(Action action, TimeSpan delay)
        {
            var item = new Item { Action = action };
            lock (Gate)
            {
                item.Due = Watch.Elapsed + skipped + (delay < TimeSpan.Zero ? TimeSpan.Zero : delay);
                item.Sequence = ++sequence;
                var index = Queue.FindIndex(i => i.Due > item.Due);
                Queue.Insert(index < 0 ? Queue.Count : index, item);
                Monitor.PulseAll(Gate);
            }
            return item;
        }

        public static void Cancel(object token)
        {
            lock (Gate)
            {
                Queue.Remove(token as Item);
            }
        }

        /// <summary>Runs every callback that is due now, including ones they post that are due; returns how many ran.</summary>
        public static int RunPending()
        {
            var count = 0;
            while (TryTakeDue(out var item))
            {
                item.Action();
                count++;
            }
            return count;
        }

        /// <summary>Moves the clock forward by the span at once, running each callback when its time comes.</summary>
        public static int Advance(TimeSpan span)
        {
            TimeSpan target;
            lock (Gate)
            {
                target = Watch.Elapsed + skipped + span;
            }
            var count = RunPending();
            while (true)
            {
                lock (Gate)
                {
                    var now = Watch.Elapsed + skipped;
                    if (Queue.Count == 0 || Queue[0].Due > target)
                    {
                        if (target > now)
                        {
                            skipped += target - now;
                        }
                        break;
                    }
                    if (Queue[0].Due > now)
                    {
                        skipped += Queue[0].Due - now;
                    }
                }
                count += RunPending();
            }
            return count + RunPending();
        }

        /// <summary>Runs the queue in real time for the span, sleeping while nothing is due.</summary>
        public static int Wait(TimeSpan span)
        {
            var end = Now + span;
            return WaitUntil(() => false, end);
        }

        /// <summary>Runs the queue in real time until the condition holds or the timeout passes; true when it held.</summary>
        public static bool WaitFor(Func<bool> condition, TimeSpan timeout)
        {
            var end = Now + timeout;
            var held = false;
            WaitUntil(() => held = condition(), end);
            return held;
        }

        private static int WaitUntil(Func<bool> stop, TimeSpan end)
        {
            var count = 0;
            while (true)
            {
                count += RunPending();
                if (stop())
                {
                    return count;
                }
                lock (Gate)
                {
                    var now = Watch.Elapsed + skipped;
                    if (now >= end)
                    {
                        return count;
                    }
                    var until = Queue.Count > 0 && Queue[0].Due < end ? Queue[0].Due : end;
                    var sleep = until - now;
                    if (sleep > TimeSpan.Zero)
                    {
                        Monitor.Wait(Gate, sleep > TimeSpan.FromMilliseconds(50) ? TimeSpan.FromMilliseconds(50) : sleep);
                    }
                }
            }
        }

        private static bool TryTakeDue(out Item item)
        {
            lock (Gate)
            {
                if (Queue.Count > 0 && Queue[0].Due <= Watch.Elapsed + skipped)
                {
                    item = Queue[0];
                    Queue.RemoveAt(0);
                    return true;
                }
            }
            item = null;
            return false;
        }

        private sealed class LoopSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    MainLoop.Post(() =>
                    {
                        try
                        {
                            d(state);
                        }
                        catch (Exception e)
                        {
                            error = e;
                        }
                        finally
                        {
                            done.Set();
                        }
                    });
                    done.Wait();
                    if (error != null)
                    {
                        throw error;
                    }
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
