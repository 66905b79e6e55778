// Part of stubs/Host, the stand-in for the phone and Xamarin.Forms' platform renderer:
// the phone's one UI thread, which BeginInvokeOnMainThread and await continuations run on.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace Host
{
    public class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        readonly TextWriter output;
        int busy;
        int running;

        public UiThread(TextWriter output)
        {
            this.output = output;
            thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public bool IsQueueEmpty => queue.Count == 0 && Volatile.Read(ref busy) == 0;

        // Nothing queued or running, and no async void handler still under way.
        public bool IsIdle => IsQueueEmpty && Volatile.Read(ref running) == 0;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        // async void methods (event handlers, commands) tell the context when they start and end.
        public override void OperationStarted() => Interlocked.Increment(ref running);

        public override void OperationCompleted() => Interlocked.Decrement(ref running);

        /// <summary>Runs action on the UI thread and waits for it.</summary>
        public void Invoke(Action action)
        {
            if (IsCurrent)
            {
                action();
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() => { try { action(); } finally { done.Set(); } });
                done.Wait();
            }
        }

        public void Stop() => queue.CompleteAdding();

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref busy);
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    output.WriteLine("error: " + e.Message);
                }
                Interlocked.Decrement(ref busy);
            }
        }
    }
}
