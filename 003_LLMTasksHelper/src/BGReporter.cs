/*
 * Batches streamed report chunks and delivers them in order to the Report callback on the base
 * BGWorker thread. AssignReport queues Reporting and Finished chunks. A second BackgroundWorker,
 * resultChecker, drains them, joins the waiting chunks into one string, and queues a Reporting
 * call, plus a Finished call at the end, as base worker tasks. Any other status drops pending
 * chunks and is forwarded at once. resultNotifier wakes the checker when a chunk is queued or the
 * checker is cancelled.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Threading;

namespace LLMTasksHelper
{
    internal class BGReporter : BGWorker
    {
        private BackgroundWorker resultChecker;
        /// <summary>
        /// Each entry is (end, data). end is true only for a Finished report, whose data is never
        /// delivered.
        /// </summary>
        private ConcurrentQueue<(bool end, string data)> resultQueue = new ConcurrentQueue<(bool, string)>();
        private AutoResetEvent resultNotifier = new AutoResetEvent(false);
        private readonly int _check_period;
        private readonly Report _report;

        /// <summary>
        /// check_period is the pause in milliseconds after each delivered batch and before the
        /// Finished call.
        /// </summary>
        public BGReporter(int check_period, Report report)
        {
            _check_period = check_period;
            _report = report;
        }

        override public void Create()
        {
            try
            {
                if (resultChecker == null)
                {
                    resultChecker = new BackgroundWorker();
                    resultChecker.WorkerSupportsCancellation = true;
                    resultChecker.DoWork += ResultChecker_DoWork;
                    // A chunk queued while a cancelled checker was still ending is taken by a new
                    // checker.
                    resultChecker.RunWorkerCompleted += (s, e) =>
                    {
                        try
                        {
                            if (!resultQueue.IsEmpty)
                            {
                                resultChecker.RunWorkerAsync();
                            }
                        }
                        catch (Exception ex)
                        {
                            Tracer.WriteLine(ex.Message);
                        }
                    };
                    resultChecker.RunWorkerAsync();
                }
            }
            catch (Exception e)
            {
                Tracer.WriteLine(e.Message);
            }

            base.Create();
        }

        /// <summary>
        /// This override is empty, so tasks given through a BGReporter reference are dropped. Only
        /// this class's own base.AssignTask calls reach the worker queue.
        /// </summary>
        override public void AssignTask(Action task)
        {
        }

        /// <summary>
        /// Cancels the checker and drops undelivered chunks. Set wakes a checker blocked in WaitOne
        /// so it sees the cancellation and ends.
        /// </summary>
        override public void Sleep()
        {
            if (resultChecker != null)
            {
                resultChecker.CancelAsync();
                CleanResultQueue();
                resultNotifier.Set();
            }

            base.Sleep();
        }

        public void AssignReport(ReportStatus status, string str)
        {
            try
            {
                if (status == ReportStatus.Reporting || status == ReportStatus.Finished)
                {
                    if (resultChecker != null && !resultChecker.IsBusy)
                    {
                        resultChecker.RunWorkerAsync();
                    }

                    resultQueue.Enqueue((status == ReportStatus.Finished, str));
                    // The AutoResetEvent stays signalled until a wait takes it, so a Set with no
                    // waiter still lets the checker's next WaitOne pass.
                    resultNotifier.Set();
                }
                else
                {
                    // Any other status stops batching and drops chunks not yet sent, so text
                    // queued before it is never reported.
                    resultChecker.CancelAsync();
                    CleanResultQueue();
                    resultNotifier.Set();

                    base.AssignTask(() => { _report(status, str); });
                }
            }
            catch (Exception e)
            {
                Tracer.WriteLine(e.Message);
            }
        }

        void CleanResultQueue()
        {
            while (resultQueue.TryDequeue(out var result))
            {
            }
        }

        private void ResultChecker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                while (resultChecker != null && !resultChecker.CancellationPending)
                {
                    while (true)
                    {
                        // Example: the queue holds "Hel", "lo" and an end entry. The first dequeue
                        // takes "Hel", the inner loop appends "lo", and the end entry sets finish
                        // and clears the rest. The result is Reporting "Hello", then after
                        // _check_period ms, Finished with an empty string.
                        if (resultQueue.TryDequeue(out var result))
                        {
                            bool finish = false;
                            string result_str = string.Empty;
                            if (result.end)
                            {
                                finish = true;
                                CleanResultQueue();
                            }
                            else
                            {
                                result_str += result.data;
                                while (resultQueue.TryDequeue(out var n))
                                {
                                    if (n.end)
                                    {
                                        finish = true;
                                        CleanResultQueue();
                                    }
                                    else
                                    {
                                        result_str += n.data;
                                    }
                                }
                            }

                            if (!string.IsNullOrEmpty(result_str))
                            {
                                base.AssignTask(() => { _report(ReportStatus.Reporting, result_str); });
                            }

                            if (finish)
                            {
                                Thread.Sleep(_check_period);
                                base.AssignTask(() => { _report(ReportStatus.Finished, string.Empty); });
                            }

                            // While this sleep runs, chunks that arrive pile up, and the next pass
                            // joins them into a single Reporting call.
                            Thread.Sleep(_check_period);
                            continue;
                        }

                        break;
                    }

                    resultNotifier.WaitOne();
                }
            }
            catch (Exception ex)
            {
                Tracer.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Setting resultChecker to null makes the checker loop's condition false. The Set before
        /// Dispose wakes a checker blocked in WaitOne.
        /// </summary>
        override protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (resultChecker != null)
                {
                    resultChecker.CancelAsync();
                    resultChecker.DoWork -= ResultChecker_DoWork;
                    resultChecker = null;
                }

                if (resultNotifier != null)
                {
                    resultNotifier.Set();
                    resultNotifier.Dispose();
                    resultNotifier = null;
                }

                CleanResultQueue();
            }

            base.Dispose(disposing);
        }
    }
}
