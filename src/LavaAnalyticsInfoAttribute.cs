using System;
using System.Linq;
using UnityEngine;

namespace Fennelia.Analytics
{
    /// <summary>
    /// Attribute used to set the info to be displayed in the Analytics Inspector View.
    /// </summary>
    public class LavaAnalyticsInfoAttribute : PropertyAttribute
    {
        public readonly string defaultValue;

        public LavaAnalyticsInfoAttribute(params object[] objects)
        {
            // Arguments are joined with ", ". A null element becomes an empty entry.
            defaultValue = string.Join(", ", objects);
        }

        public LavaAnalyticsInfoAttribute(Type type)
        {
            // For a type that is not an enum, defaultValue stays null.
            if (!type.IsEnum)
                return;
            
            string[] names = Enum.GetNames(type);
            // At most 16 enum names are kept, taken in declaration order before sorting, so any
            // later names never appear.
            if (names.Length > 16)
            {
                names = names.Take(16).ToArray();
            }

            Array.Sort(names);
            defaultValue = string.Join(", ", names);
        }
    }
}
