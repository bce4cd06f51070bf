using System;
using System.Linq;
using Fennelia.Analytics.Internal;
using UnityEngine;

namespace Fennelia.Analytics
{
    /// <summary>
    /// Analytics Wrapper that sends event to configured services.
    /// </summary>
    public class LavaAnalytics : ILavaAnalytics
    {
        public static bool EnableLogs = false;

        /// <summary>
        /// Check whether analytics was successfully initialized or not
        /// </summary>
        /// <returns></returns>
        public bool IsInitialized()
        {
            return UnityAnalytics.IsInitialized;
        }

        /// <summary>
        /// Flag that determines whether or not can send custom events.
        /// Useful to disable analytics from the game side. Defaults to TRUE.
        /// </summary>
        public bool CanSendCustomEvents { get; set; } = true;

        /// <summary>
        /// Value from 0-1 that determines the percentage of users events that will be sent. Defaults to 1.
        /// </summary>
        public float AllowedVitalPercentage { get; set; } = 1;

        /// <summary>
        /// Value from 0-1 that determines the percentage of users events that will be sent. Defaults to 1.
        /// </summary>
        public float AllowedSignificantPercentage { get; set; } = 1;

        /// <summary>
        /// Value from 0-1 that determines the percentage of users events that will be sent. Defaults to 1.
        /// </summary>
        public float AllowedMinorPercentage { get; set; } = 1;
        
        private int _cachedUserId = -1;

        [UnityEngine.Scripting.Preserve]
        public LavaAnalytics()
        {
        }

        /// <summary>
        /// Send event with vital priority.
        /// </summary>
        /// <param name="eventObject">Event object that contains relevant parameters for event</param>
        public void SendVitalEvent(LavaAnalyticsEvent eventObject)
        {
            // The player is kept only when their number modulo 100 falls below the vital share, so
            // a vital share of 0 blocks every player.
            if (!IsUserAllowedToSendEvents(GetOrCalculateUserId(), AllowedVitalPercentage))
            {
                return;
            }

            SendEvent(eventObject, "Vital");
        }
        
        /// <summary>
        /// Send event with high priority.
        /// </summary>
        /// <param name="eventObject">Event object that contains relevant parameters for event</param>
        public void SendSignificantEvent(LavaAnalyticsEvent eventObject)
        {
            // Each lower tier also passes the higher tiers' checks, so its players are always a
            // subset of the vital ones. Lowering the vital share therefore also cuts significant
            // events.
            if (!IsUserAllowedToSendEvents(GetOrCalculateUserId(), AllowedVitalPercentage))
            {
                return;
            }

            if (!IsUserAllowedToSendEvents(GetOrCalculateUserId(), AllowedSignificantPercentage))
            {
                return;
            }
            
            SendEvent(eventObject, "Significant");
        }

        /// <summary>
        /// Send event with normal priority.
        /// </summary>
        /// <param name="eventObject">Event object that contains relevant parameters for event</param>
        public void SendMinorEvent(LavaAnalyticsEvent eventObject)
        {
            if (!IsUserAllowedToSendEvents(GetOrCalculateUserId(), AllowedVitalPercentage))
            {
                return;
            }

            if (!IsUserAllowedToSendEvents(GetOrCalculateUserId(), AllowedSignificantPercentage))
            {
                return;
            }
            
            // All tiers use the same player number, so a player in the minor share is also in
            // every wider share.
            if (!IsUserAllowedToSendEvents(GetOrCalculateUserId(), AllowedMinorPercentage))
            {
                return;
            }

            SendEvent(eventObject, "Minor");
        }

        private void SendEvent(LavaAnalyticsEvent eventObject, string identifier)
        {
            // The opt-out check runs after the sampling checks, so a blocked event is dropped the
            // same way whatever caused it.
            if (!CanSendCustomEvents)
            {
                return;
            }

            UnityAnalytics.SendEvent(eventObject, false);

            // The log is written after the call to the service, so it appears even when that call
            // returned early because services were not initialized.
            if (EnableLogs)
            {
                string eventJson = JsonUtility.ToJson(eventObject, true);
                Debug.Log("Sending " + identifier + " Event: " + eventObject.key + "\n" + eventJson);
            }
        }

        /// <summary>
        /// Opt out from analytics.
        /// </summary>
        public void OptOut()
        {
            UnityAnalytics.OptOut();
        }

        /// <summary>
        /// Whether or not user opted-out from collecting analytics
        /// </summary>
        public bool HasOptedOut => UnityAnalytics.HasOptedOut;

        /// <summary>
        /// URL Link to Privacy Service
        /// </summary>
        public string PrivacyURL => UnityAnalytics.PrivacyURL;
        
        private int GetOrCalculateUserId()
        {
            // The value is at least 0 once computed, so -1 marks "not yet computed". It is worked
            // out once per instance, once the user id is known, and then kept.
            if (_cachedUserId >= 0)
            {
                return _cachedUserId;
            }
            
            string rawUserId = UnityAnalytics.UserId;
            // The day of the week (0–6) shifts the player's bucket, taken from the day of the
            // first call. For example, id digits 123 on a Wednesday (3) give 126. 126 % 100 = 26,
            // which is below 50 at a share of 0.5.
            int currentDateOffset = (int)DateTime.Today.DayOfWeek;

            // If services are not initialized yet, the id is empty: the day offset alone is used
            // for this call and not kept, so a later call uses the player's own id.
            int userId = SimpleStringToInt(rawUserId) + currentDateOffset;
            if (!string.IsNullOrEmpty(rawUserId))
            {
                _cachedUserId = userId;
            }

            return userId;
        }
    
        public static bool IsUserAllowedToSendEvents(int userId, float allowedPercentage)
        {
            // The share is truncated to whole percent, so 0.999 gives 99.
            int comparator = (int)(100 * allowedPercentage);
            return (userId % 100) < comparator;
        }
        
        /// <summary>
        /// Keeps only the digits of the input and returns 0 when there are none. For example,
        /// "a1b2c3" gives 123.
        /// </summary>
        public static int SimpleStringToInt(string input)
        {
            // Handle null or empty input
            if (string.IsNullOrEmpty(input))
                return 0;

            // Filter out non-numeric characters
            string numericString = new string(input.Where(char.IsDigit).ToArray());
        
            // Nine digits are at most 999,999,999, which always fits in an int, even after the day
            // offset is added.
            if (numericString.Length > 9)
                numericString = numericString.Substring(0, 9);

            // If the numeric string is empty or cannot be parsed, return 0
            if (!int.TryParse(numericString, out int result))
                return 0;

            return result;
        }
    }
}
