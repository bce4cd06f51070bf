using System;

namespace Fennelia.Analytics
{
    /// <summary>
    /// Serializable class that represents an Analytics Event with its attributes.
    /// </summary>
    [Serializable]
    public abstract class LavaAnalyticsEvent : ILavaAnalyticsContainer
    {
        /// <summary>
        /// Used as the event name sent to the service. It is a property, so it is not one of the
        /// public fields sent as parameters.
        /// </summary>
        public abstract string key { get; }
    }
}
