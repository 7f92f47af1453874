// Stands in for Android's main looper (part of Mono.Android's host): one UI thread with a single-threaded
// SynchronizationContext that counts outstanding async void operations, so the host can tell when it is idle.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.Host
{
    internal sealed class Looper : SynchronizationContext
    {
        internal static Looper Main;

        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly Thread thread;
        int outstanding;
        bool running;
        bool quit;

        internal Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action action;
                lock (gate)
                {
                    while (queue.Count == 0 && !quit) Monitor.Wait(gate);
                    if (quit) return;
                    action = queue.Dequeue();
                    running = true;
                }
                try { action(); }
                catch (Exception e) { AndroidHost.Crashed(e); }
                finally
                {
                    lock (gate)
                    {
                        running = false;
                        Monitor.PulseAll(gate);
                    }
                }
            }
        }

        internal bool IsCurrent { get { return Thread.CurrentThread == thread; } }

        internal void Post(Action action)
        {
            lock (gate)
            {
                // After Quit a post is dropped with no sign, where Android's Handler.post returns
                // false.
                if (quit) return;
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        public override void Post(SendOrPostCallback d, object state) { Post(() => d(state)); }

        public override void Send(SendOrPostCallback d, object state) { Invoke(() => d(state)); }

        public override SynchronizationContext CreateCopy() { return this; }

        public override void OperationStarted() { lock (gate) outstanding++; }

        public override void OperationCompleted()
        {
            lock (gate)
            {
                outstanding--;
                Monitor.PulseAll(gate);
            }
        }

        internal void RunOnUiThread(Action action)
        {
            if (IsCurrent) action();
            else Post(action);
        }

        /// <summary>Runs the action on the UI thread and waits for it (an exception in it is a crash).</summary>
        internal void Invoke(Action action)
        {
            if (IsCurrent) { action(); return; }
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { action(); } finally { done.Set(); } });
                while (!done.Wait(50))
                    lock (gate) if (quit) return;
            }
        }

        /// <summary>Idle: nothing queued or running and no async void operation outstanding; false at the cap.</summary>
        internal bool WaitIdle(TimeSpan cap)
        {
            var deadline = DateTime.UtcNow + cap;
            lock (gate)
            {
                while (!quit && (queue.Count > 0 || running || outstanding > 0))
                {
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero) return false;
                    Monitor.Wait(gate, left);
                }
                return true;
            }
        }

        internal void Quit()
        {
            lock (gate)
            {
                quit = true;
                queue.Clear();
                Monitor.PulseAll(gate);
            }
        }
    }
}
