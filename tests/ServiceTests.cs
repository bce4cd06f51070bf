/*
 * Drives LavaAnalytics against the stub AnalyticsService and checks what reaches it by capturing
 * standard output, where flushed events are written. The service is a single instance and the
 * UnityCloud flag is static, so state carries from test to test. For that reason parallel runs are
 * switched off for the assembly, and DeclarationOrderer runs the tests by method metadata token,
 * so initialization is checked first and opting out happens last. Capture swaps Console.Out around
 * each action, and LevelsSentAtEachTier reduces the captured lines to the levels that were sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Fennelia.Analytics.Internal;
using Unity.Services.Analytics;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fennelia.Analytics.Tests
{
    /// <summary>
    /// Runs a class's tests in the order they are written.
    /// </summary>
    public class DeclarationOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases)
            where TTestCase : ITestCase
        {
            // Orders by each test method's metadata token rather than by name.
            return testCases.OrderBy(testCase => testCase.TestMethod.Method.ToRuntimeMethod().MetadataToken);
        }
    }

    /// <summary>
    /// Initialization and opting out hold for the whole process, so these tests run in order:
    /// not initialized first, opting out last.
    /// </summary>
    [TestCaseOrderer("Fennelia.Analytics.Tests.DeclarationOrderer", "Fennelia.Analytics.Tests")]
    public class ServiceTests
    {
        /// <summary>
        /// Returns what the action writes to standard output, with what reached the service
        /// flushed after it unless told otherwise.
        /// </summary>
        private static string Capture(Action action, bool flush = true)
        {
            var output = new StringWriter();
            var standardOutput = Console.Out;
            // Output is redirected before the action, so any log lines it writes are captured too.
            Console.SetOut(output);
            try
            {
                action();
                if (flush)
                {
                    // Flushing inside the redirect makes queued events print into the capture
                    // rather than at process exit.
                    AnalyticsService.Instance.Flush();
                }
            }
            finally
            {
                // Restored in finally, so an exception inside the action still leaves the console
                // as it was.
                Console.SetOut(standardOutput);
            }

            return output.ToString();
        }

        /// <summary>
        /// Sends one event at each tier, with level 1, 2 and 3, and returns the levels that reached the service.
        /// </summary>
        private static string LevelsSentAtEachTier(ILavaAnalytics analytics)
        {
            string output = Capture(() =>
            {
                analytics.SendVitalEvent(new TestEvent { level = 1 });
                analytics.SendSignificantEvent(new TestEvent { level = 2 });
                analytics.SendMinorEvent(new TestEvent { level = 3 });
            });
            // Only a single digit follows level=, which is enough for levels 1 to 3. For example,
            // if the vital and significant events get through, the result is "12".
            return string.Concat(Regex.Matches(output, "level=(\\d)").Select(match => match.Groups[1].Value));
        }

        [Fact]
        public async Task NothingWorksUntilUnityCloudIsInitialized()
        {
            ILavaAnalytics analytics = new LavaAnalytics();
            Assert.False(analytics.IsInitialized());
            // Before initialization nothing is sent, the URL is empty and OptOut has no effect.
            // This test must run first because the static flag set below is never cleared.
            Assert.DoesNotContain("test_event", Capture(() => analytics.SendVitalEvent(new TestEvent())));
            Assert.Equal(string.Empty, analytics.PrivacyURL);
            analytics.OptOut();
            Assert.False(analytics.HasOptedOut);

            await UnityCloud.InitializeAsync();
            Assert.True(analytics.IsInitialized());

            // The same instance now samples by the player's own number, not the day's alone.
            int bucket = (LavaAnalytics.SimpleStringToInt(UnityAnalytics.UserId) + (int)DateTime.Today.DayOfWeek) % 100;
            // For bucket 42 this sets 0.425, which must block, and the next share, 0.435, must
            // allow. The half points keep the two shares on either side of the bucket.
            analytics.AllowedVitalPercentage = (bucket + 0.5f) / 100;
            Assert.DoesNotContain("test_event", Capture(() => analytics.SendVitalEvent(new TestEvent())));
            analytics.AllowedVitalPercentage = (bucket + 1.5f) / 100;
            Assert.Contains("test_event", Capture(() => analytics.SendVitalEvent(new TestEvent())));
        }

        [Fact]
        public void EventIsSentWithItsPublicFields()
        {
            // A default instance sends vital events, and only public fields become parameters:
            // level and mode, not the property or the private field.
            string output = Capture(() => new LavaAnalytics().SendVitalEvent(new TestEvent()));
            Assert.Contains("test_event: ", output);
            Assert.Contains("level=7", output);
            Assert.Contains("mode=hard", output);
            Assert.DoesNotContain("Hidden", output);
            Assert.DoesNotContain("_hidden", output);
        }

        [Theory]
        [InlineData(0f, 1f, 1f, "")]
        [InlineData(1f, 0f, 1f, "1")]
        [InlineData(1f, 1f, 0f, "12")]
        public void ZeroShareStopsItsTierAndThoseBelow(float vital, float significant, float minor, string levelsSent)
        {
            var analytics = new LavaAnalytics
            {
                AllowedVitalPercentage = vital,
                AllowedSignificantPercentage = significant,
                AllowedMinorPercentage = minor
            };
            // Each row zeroes one tier. A zero vital share sends nothing, a zero significant share
            // keeps only level 1, and a zero minor share keeps 1 and 2, so a zero share also stops
            // the tiers below it.
            Assert.Equal(levelsSent, LevelsSentAtEachTier(analytics));
        }

        [Fact]
        public void CustomEventsCanBeTurnedOff()
        {
            // Turning custom events off stops all three tiers, even though every share keeps its
            // default.
            Assert.Equal(string.Empty, LevelsSentAtEachTier(new LavaAnalytics { CanSendCustomEvents = false }));
        }

        [Fact]
        public void EnabledLogsShowTierKeyAndJson()
        {
            LavaAnalytics.EnableLogs = true;
            try
            {
                string output = Capture(() => new LavaAnalytics().SendSignificantEvent(new TestEvent()));
                Assert.Contains("Sending Significant Event: test_event\n{", output);
                Assert.Contains("\"mode\": \"hard\"", output);
            }
            finally
            {
                // EnableLogs is static, so it is reset even on failure to keep later tests' output
                // free of log lines.
                LavaAnalytics.EnableLogs = false;
            }
        }

        [Fact]
        public void PrivacyUrlIsTheServices()
        {
            // This runs after initialization, so the URL is the service's rather than empty.
            Assert.Equal(AnalyticsService.Instance.PrivacyUrl, new LavaAnalytics().PrivacyURL);
        }

        [Fact]
        public void SendEventFlushesOnlyWhenAskedToSendInstantly()
        {
            // Flush is false here, so the event appears only if SendEvent flushes it itself.
            Assert.Contains("test_event", Capture(() => UnityAnalytics.SendEvent(new TestEvent(), true), false));
            Assert.DoesNotContain("test_event", Capture(() => UnityAnalytics.SendEvent(new TestEvent(), false), false));
            // Flushing with an empty action prints the event the second call queued, showing it
            // was held, not dropped.
            Assert.Contains("test_event", Capture(() => { }));
        }

        [Fact]
        public void OptingOutStopsLaterEvents()
        {
            // Kept last because, once opted out, later events in the process would be dropped,
            // breaking any test that expects them.
            ILavaAnalytics analytics = new LavaAnalytics();
            analytics.OptOut();
            Assert.True(analytics.HasOptedOut);
            Assert.DoesNotContain("test_event", Capture(() => analytics.SendVitalEvent(new TestEvent())));
        }
    }
}
