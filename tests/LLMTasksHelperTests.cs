/*
 * Checks how language codes map to regions and how BGReporter batches streamed text. Each reporter
 * test feeds chunks through AssignReport from the test thread and collects the callbacks in a
 * Recorder. The Recorder locks its list because the callbacks arrive on other threads. Delivery
 * follows the interval given to BGReporter's constructor, so the tests poll for results instead of
 * assuming when a callback lands.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Xunit;
using LLMTasksHelper;

namespace Tests
{
    public class LLMTasksHelperTests
    {
        /// <summary>
        /// Only the lowercase underscore form is known: "zh_tw" maps to ASIA, while "zh-TW" and
        /// null are unsupported.
        /// </summary>
        [Theory]
        [InlineData("en", LanguageRegionHelper.LangRegionType.WESA)]
        [InlineData("ru", LanguageRegionHelper.LangRegionType.EE)]
        [InlineData("fi", LanguageRegionHelper.LangRegionType.NE)]
        [InlineData("zh_tw", LanguageRegionHelper.LangRegionType.ASIA)]
        [InlineData("zh-TW", LanguageRegionHelper.LangRegionType.UNSUPPORTED)]
        [InlineData(null, LanguageRegionHelper.LangRegionType.UNSUPPORTED)]
        public void GetLangRegionType_MapsEachRegion(string lang, LanguageRegionHelper.LangRegionType expected)
        {
            Assert.Equal(expected, LanguageRegionHelper.GetLangRegionType(lang));
        }

        private class Recorder
        {
            public readonly List<(ReportStatus status, string text)> Calls = new List<(ReportStatus, string)>();
            public void Report(ReportStatus status, string text) { lock (Calls) Calls.Add((status, text)); }
            public int Count { get { lock (Calls) return Calls.Count; } }
            /// <summary>
            /// Tests the condition under the lock every 50 ms, 400 times, and returns false if it
            /// never holds.
            /// </summary>
            public bool WaitFor(Func<List<(ReportStatus status, string text)>, bool> done)
            {
                // Up to 20 s: the reporter's threads come from the thread pool, which other tests
                // keep busy.
                for (int i = 0; i < 400; i++)
                {
                    lock (Calls) if (done(Calls)) return true;
                    Thread.Sleep(50);
                }
                return false;
            }
        }

        [Fact]
        public void Reporter_MergesChunksOfOnePeriod_ThenFinished()
        {
            var rec = new Recorder();
            // With a 500 ms interval, four chunks sent back to back fall into one or two periods.
            // They may therefore arrive as one or two calls whose text joins to "Hello".
            using (var reporter = new BGReporter(500, rec.Report))
            {
                reporter.Create();
                foreach (var chunk in new[] { "He", "l", "l", "o" })
                    reporter.AssignReport(ReportStatus.Reporting, chunk);
                // The text sent with Finished is not passed on, so the last call is expected to be
                // Finished with an empty string.
                reporter.AssignReport(ReportStatus.Finished, "ignored");

                Assert.True(rec.WaitFor(c => c.Exists(x => x.status == ReportStatus.Finished)));
                var texts = rec.Calls.FindAll(x => x.status == ReportStatus.Reporting).ConvertAll(x => x.text);
                Assert.Equal("Hello", string.Concat(texts));
                Assert.InRange(texts.Count, 1, 2);
                Assert.Equal((ReportStatus.Finished, string.Empty), rec.Calls[rec.Calls.Count - 1]);
            }
        }

        [Fact]
        public void Reporter_FailedDropsPendingChunks()
        {
            var rec = new Recorder();
            using (var reporter = new BGReporter(1000, rec.Report))
            {
                reporter.Create();
                // "A" is delivered on its own before B and C are queued within the same 1000 ms
                // period.
                reporter.AssignReport(ReportStatus.Reporting, "A");
                Assert.True(rec.WaitFor(c => c.Count == 1));
                reporter.AssignReport(ReportStatus.Reporting, "B");
                reporter.AssignReport(ReportStatus.Reporting, "C");
                // Failed arriving while B and C are pending drops them and is reported alone with
                // its own text.
                reporter.AssignReport(ReportStatus.Failed, "err");

                Assert.True(rec.WaitFor(c => c.Count == 2));
                // Waits longer than another period to show that no late B or C follows.
                Thread.Sleep(1500);
                Assert.Equal(new[] { (ReportStatus.Reporting, "A"), (ReportStatus.Failed, "err") }, rec.Calls);
            }
        }

        [Fact]
        public void Reporter_ChunkRightAfterSleep_IsStillDelivered()
        {
            var rec = new Recorder();
            using (var reporter = new BGReporter(100, rec.Report))
            {
                reporter.Create();
                // After 200 ms the 100 ms reporter has gone through idle periods. A chunk sent
                // straight after Sleep is still expected as the first call.
                Thread.Sleep(200);
                reporter.Sleep();
                reporter.AssignReport(ReportStatus.Reporting, "next");
                reporter.AssignReport(ReportStatus.Finished, "");

                Assert.True(rec.WaitFor(c => c.Exists(x => x.status == ReportStatus.Finished)));
                Assert.Equal((ReportStatus.Reporting, "next"), rec.Calls[0]);
            }
        }
    }
}
