/*
 * Forwards analytics events and opt-out requests to Unity Analytics. Every member first checks
 * that the services are initialized, and does nothing or returns an empty string if they are not.
 * Events are turned into name-value dictionaries read from their fields.
 */
using System.Collections.Generic;
using Unity.Services.Analytics;
using UnityEngine;
using System.Linq;
using System.Reflection;

namespace Fennelia.Analytics.Internal
{
    public static class UnityAnalytics
    {
        public static void SendEvent(LavaAnalyticsEvent eventObject, bool instantly)
        {
            // Abort if Unity services are not initialized yet.
            if (!UnityCloud.IsAnalyticsInitialized)
            {
                return;
            }
            
            // Only public instance fields are gathered, keyed by field name; properties are not
            // read.
            var serializableFields = eventObject.GetType()
                .GetFields(BindingFlags.Public | BindingFlags.Instance) 
                .ToDictionary(field => field.Name, field => field.GetValue(eventObject));
            
            // Skip 'key' prop.
            serializableFields.Remove("key");
            
            // The event's key names the custom event, and the remaining fields are its parameters.
            AnalyticsService.Instance.CustomData(eventObject.key, serializableFields);

            // Flushing uploads queued events now rather than leaving them queued.
            if (instantly)
            {
                AnalyticsService.Instance.Flush();
            }
        }

        public static void OptOut()
        {
            // Abort if Unity services are not initialized yet.
            if (!UnityCloud.IsAnalyticsInitialized)
            {
                return;
            }
            
            AnalyticsService.Instance.OptOut();
            // The stored flag lets HasOptedOut answer from PlayerPrefs, even before services are
            // initialized.
            PlayerPrefs.SetInt("UnityAnalytics.HasOptedOut", 1);
        }

        public static bool HasOptedOut => PlayerPrefs.GetInt("UnityAnalytics.HasOptedOut", 0) == 1;

        public static string PrivacyURL => UnityCloud.IsAnalyticsInitialized ? AnalyticsService.Instance.PrivacyUrl : string.Empty;

        public static bool IsInitialized => UnityCloud.IsAnalyticsInitialized;
        
        public static string UserId => UnityCloud.IsAnalyticsInitialized ? AnalyticsService.Instance.GetAnalyticsUserID() : string.Empty;
    }
}
