// Stand-in for the Windows Phone platform: the one UI thread's dispatcher, which the host pumps.
using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    /// <summary>
    /// BeginInvoke queues work for the UI thread from any thread; the host runs it between and
    /// during its commands. An exception the app lets through stops the pump and ends the app.
    /// </summary>
    public class Dispatcher
    {
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly AutoResetEvent posted = new AutoResetEvent(false);

        /// <summary>Set once an exception that the app did not handle has ended it.</summary>
        internal Exception Terminated { get; set; }

        public void BeginInvoke(Action a)
        {
            lock (queue)
                queue.Enqueue(a);
            posted.Set();
        }

        /// <summary>Runs queued work until the queue is empty and stays so for quietMilliseconds.</summary>
        internal void RunPending(int quietMilliseconds)
        {
            do
            {
                while (RunOne())
                {
                }
            }
            while (Terminated == null && posted.WaitOne(quietMilliseconds));
        }

        /// <summary>Runs queued work as it arrives for the given time.</summary>
        internal void Pump(TimeSpan duration)
        {
            DateTime end = DateTime.UtcNow + duration;
            while (Terminated == null)
            {
                while (RunOne())
                {
                }
                TimeSpan left = end - DateTime.UtcNow;
                if (left <= TimeSpan.Zero)
                    break;
                posted.WaitOne(left);
            }
        }

        /// <summary>Runs work on the UI thread now, routing an exception as the phone does.</summary>
        internal void Run(Action a)
        {
            if (Terminated != null)
                return;
            try
            {
                a();
            }
            catch (Exception ex)
            {
                Application app = Application.Current;
                if (app == null || !app.OnUnhandledException(ex))
                    Terminated = ex;
            }
        }

        private bool RunOne()
        {
            Action a;
            lock (queue)
            {
                if (Terminated != null || queue.Count == 0)
                    return false;
                a = queue.Dequeue();
            }
            Run(a);
            return true;
        }
    }

    /// <summary>Posts the completions of asynchronous .NET calls started on the UI thread back to it.</summary>
    public class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher dispatcher;

        public DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            dispatcher.BeginInvoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
