/*
 * Runs queued Action tasks one at a time, in queue order, on one BackgroundWorker thread.
 * AssignTask restarts the loop if needed, queues the task and signals queueNotifier. The loop runs
 * every queued task, then blocks on the notifier until the next signal. Sleep and Dispose cancel
 * the loop and drop queued tasks, and Dispose also releases the notifier.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Threading;

namespace LLMTasksHelper
{
    internal class BGWorker : IDisposable
    {
        private BackgroundWorker backgroundWorker;
        private ConcurrentQueue<Action> taskQueue = new ConcurrentQueue<Action>();
        private AutoResetEvent queueNotifier = new AutoResetEvent(false);

        /// <summary>
        /// This is the pause in milliseconds after each task. With the default of 50, ten queued
        /// tasks take at least 500 ms beyond their own run time.
        /// </summary>
        protected int _queue_process_period = 50;

        virtual public void Create()
        {
            try
            {
                if (backgroundWorker == null)
                {
                    backgroundWorker = new BackgroundWorker();
                    backgroundWorker.WorkerSupportsCancellation = true;
                    backgroundWorker.DoWork += BackgroundWorker_DoWork;
                    // A task queued while a cancelled loop was still ending is run by a new loop.
                    backgroundWorker.RunWorkerCompleted += (s, e) => { if (!taskQueue.IsEmpty) WakeUp(); };
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception)
            {
            }
        }

        public void WakeUp()
        {
            try
            {
                // IsBusy guards RunWorkerAsync, which throws while the worker is still running.
                // The catch absorbs two starts that race each other.
                if (backgroundWorker != null && !backgroundWorker.IsBusy)
                {
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (Exception)
            {
            }
        }

        virtual public void Sleep()
        {
            if (backgroundWorker != null)
            {
                backgroundWorker.CancelAsync();
                CleanTaskQueue();
                queueNotifier?.Set();
            }
        }

        virtual public void AssignTask(Action task)
        {
            // WakeUp comes before Enqueue, so a loop stopped by Sleep or by a task's exception is
            // started again for this task.
            WakeUp();
            taskQueue.Enqueue(task);
            queueNotifier?.Set();
        }

        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                while (backgroundWorker != null && !backgroundWorker.CancellationPending)
                {
                    // Cancellation is checked only once the queue is drained, so Sleep empties the
                    // queue so that the inner loop ends after the running task returns.
                    while (taskQueue.TryDequeue(out var task))
                    {
                        if (task != null)
                        {
                            task();
                        }

                        Thread.Sleep(_queue_process_period);
                    }

                    queueNotifier?.WaitOne();
                }
            }
            catch (Exception ex)
            {
                // An exception thrown by a task ends the loop. The completed handler restarts it
                // only if tasks remain; otherwise the next AssignTask does.
                Tracer.WriteLine(ex.ToString());
            }
        }

        private void CleanTaskQueue()
        {
            while (taskQueue.TryDequeue(out var task))
            {
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        virtual protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (backgroundWorker != null)
                {
                    backgroundWorker.CancelAsync();
                    backgroundWorker.DoWork -= BackgroundWorker_DoWork;
                    backgroundWorker = null;
                }

                if (queueNotifier != null)
                {
                    queueNotifier.Set();
                    queueNotifier.Dispose();
                    queueNotifier = null;
                }

                CleanTaskQueue();
            }
        }

        /// <summary>
        /// Dispose(false) does nothing here; only Dispose(true) stops the worker and releases the
        /// notifier.
        /// </summary>
        ~BGWorker()
        {
            Dispose(false);
        }
    }
}
