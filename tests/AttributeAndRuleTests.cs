/*
 * Checks the attribute helpers and the static sampling and parsing rules of LavaAnalytics
 * directly, with no service involved. TestEvent and DerivedEvent also serve as the event types for
 * the service tests.
 */
using Xunit;

namespace Fennelia.Analytics.Tests
{
    [LavaAnalyticsComment("Sent when a test needs one.")]
    public class TestEvent : LavaAnalyticsEvent
    {
        public override string key => "test_event";

        public int level = 7;
        public string mode = "hard";

        /// <summary>
        /// A private field read only through a property. The service tests expect neither name
        /// among the sent parameters.
        /// </summary>
        private int _hidden = 5;
        public int Hidden => _hidden;
    }

    public class DerivedEvent : TestEvent
    {
    }

    public class AttributeAndRuleTests
    {
        /// <summary>
        /// Seventeen names, declared so that A, the seventeenth, would sort first if it were kept.
        /// The expected list B to Q shows the names are cut to sixteen in declared order before
        /// sorting.
        /// </summary>
        private enum ManyNames { P, O, N, M, L, K, J, I, H, G, F, E, D, C, B, Q, A }

        [Fact]
        public void CommentIsReadFromTheClassOrItsBase()
        {
            Assert.Equal("Sent when a test needs one.", LavaAnalyticsCommentAttribute.GetCommentFromClass(typeof(TestEvent)));
            Assert.Equal("Sent when a test needs one.", LavaAnalyticsCommentAttribute.GetCommentFromClass(typeof(DerivedEvent)));
            Assert.Null(LavaAnalyticsCommentAttribute.GetCommentFromClass(typeof(string)));
        }

        [Fact]
        public void InfoJoinsValuesOrTheFirstSixteenEnumNamesSorted()
        {
            // The null argument becomes an empty entry between the commas.
            Assert.Equal("1, , x", new LavaAnalyticsInfoAttribute(1, null, "x").defaultValue);
            Assert.Equal("B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q",
                new LavaAnalyticsInfoAttribute(typeof(ManyNames)).defaultValue);
            Assert.Null(new LavaAnalyticsInfoAttribute(typeof(string)).defaultValue);
        }

        [Fact]
        public void UserIsAllowedWhenBucketIsBelowTruncatedShare()
        {
            // At share 0.999, bucket 198 is allowed and 199 is not, so the cut lies between them.
            Assert.True(LavaAnalytics.IsUserAllowedToSendEvents(198, 0.999f));
            Assert.False(LavaAnalytics.IsUserAllowedToSendEvents(199, 0.999f));
        }

        [Fact]
        public void SimpleStringToIntKeepsUpToNineDigits()
        {
            Assert.Equal(123, LavaAnalytics.SimpleStringToInt("a1b2c3"));
            Assert.Equal(0, LavaAnalytics.SimpleStringToInt(null));
            Assert.Equal(0, LavaAnalytics.SimpleStringToInt(""));
            Assert.Equal(0, LavaAnalytics.SimpleStringToInt("abc"));
            // The tenth digit is dropped, keeping the result to nine digits.
            Assert.Equal(123456789, LavaAnalytics.SimpleStringToInt("1234567890"));
        }
    }
}
