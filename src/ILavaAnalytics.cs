namespace Fennelia.Analytics
{
    /// <summary>
    /// Public Access Interface
    /// </summary>
    public interface ILavaAnalytics
    {
        /// <summary>
        /// Check whether analytics was successfully initialized or not
        /// </summary>
        /// <returns></returns>
        bool IsInitialized();

        /// <summary>
        /// Flag that determines whether or not can send custom events.
        /// Useful to disable analytics from the game side.
        /// </summary>
        bool CanSendCustomEvents { get; set; }

        /// <summary>
        /// Value from 0-1 that determines the percentage of users vital events that will be sent. Defaults to 1.
        /// </summary>
        float AllowedVitalPercentage { get; set; }
        
        /// <summary>
        /// Value from 0-1 that determines the percentage of users significant events that will be sent. Defaults to 1.
        /// </summary>
        float AllowedSignificantPercentage { get; set; }
        
        /// <summary>
        /// Value from 0-1 that determines the percentage of users minor events that will be sent. Defaults to 1.
        /// </summary>
        float AllowedMinorPercentage { get; set; }
        
        /// <summary>
        /// Send event with highest priority.
        /// </summary>
        /// <param name="eventObject">Event object that contains relevant parameters for event</param>
        void SendVitalEvent(LavaAnalyticsEvent eventObject);
        
        /// <summary>
        /// Send event with high priority.
        /// </summary>
        /// <param name="eventObject">Event object that contains relevant parameters for event</param>
        void SendSignificantEvent(LavaAnalyticsEvent eventObject);
        
        /// <summary>
        /// Send event with normal priority.
        /// </summary>
        /// <param name="eventObject">Event object that contains relevant parameters for event</param>
        void SendMinorEvent(LavaAnalyticsEvent eventObject);

        /// <summary>
        /// Opt out from analytics.
        /// </summary>
        void OptOut();

        /// <summary>
        /// Whether or not user opted-out from collecting analytics
        /// </summary>
        bool HasOptedOut { get; }

        /// <summary>
        /// URL Link to Privacy Service
        /// </summary>
        string PrivacyURL { get; }
    }
}
