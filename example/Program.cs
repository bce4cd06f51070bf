using System;
using System.Threading.Tasks;
using Fennelia.Analytics.Internal;

namespace Fennelia.Analytics.Example
{
    /// <summary>
    /// Event sent when the player completes a level.
    /// </summary>
    [LavaAnalyticsComment("Sent once each time the player completes a level.")]
    public class LevelCompletedEvent : LavaAnalyticsEvent
    {
        public override string key => "level_completed";

        [LavaAnalyticsInfo(1, 2, 3)]
        public int level;

        public int score;
    }

    /// <summary>
    /// Does the host's part, then uses the library as a game does.
    /// </summary>
    public static class Program
    {
        public static async Task Main()
        {
            // Unity runs this when the game loads; here the host calls it.
            await UnityCloud.InitializeAsync();

            LavaAnalytics.EnableLogs = true;
            ILavaAnalytics analytics = new LavaAnalytics { AllowedMinorPercentage = 0 };
            Console.WriteLine("IsInitialized: " + analytics.IsInitialized());

            Console.WriteLine("Sending one event at each tier, with the minor share at 0:");
            analytics.SendVitalEvent(new LevelCompletedEvent { level = 1, score = 100 });
            analytics.SendSignificantEvent(new LevelCompletedEvent { level = 2, score = 250 });
            analytics.SendMinorEvent(new LevelCompletedEvent { level = 3, score = 400 });

            Console.WriteLine("PrivacyURL: " + analytics.PrivacyURL);
            Console.WriteLine("Comment: " + LavaAnalyticsCommentAttribute.GetCommentFromClass(typeof(LevelCompletedEvent)));

            analytics.OptOut();
            Console.WriteLine("HasOptedOut: " + analytics.HasOptedOut);
            Console.WriteLine("Queued events are flushed when the game exits:");
        }
    }
}
