using System;
using System.Linq;

namespace Fennelia.Analytics
{
    /// <summary>
    /// Attribute used to set the comment for the Analytics event.
    /// Use when defining events with specific requirements on game side for adequate tracking.
    /// </summary>
    public class LavaAnalyticsCommentAttribute : Attribute
    {
        public readonly string comment;

        public LavaAnalyticsCommentAttribute(string comment)
        {
            this.comment = comment;
        }

        public static string GetCommentFromClass(Type type)
        {
            // Passing true also finds the attribute on base classes. The first match wins.
            var attribute = type.GetCustomAttributes(typeof(LavaAnalyticsCommentAttribute), true).FirstOrDefault() as
                LavaAnalyticsCommentAttribute;
            // Returns null when the type has no comment attribute.
            return attribute?.comment;
        }
    }
}
