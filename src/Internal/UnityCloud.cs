using System.Threading.Tasks;
using Unity.Services.Core;
using UnityEngine;

namespace Fennelia.Analytics.Internal
{
    /// <summary>
    /// Initializes Unity services when the game loads.
    /// </summary>
    public static class UnityCloud
    {
        /// <summary>
        /// Whether Unity services are initialized, so analytics can be used.
        /// </summary>
        public static bool IsAnalyticsInitialized { get; private set; }

        /// <summary>
        /// Run by Unity when the game loads: initializes Unity services, then sets the flag.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        public static async Task InitializeAsync()
        {
            await UnityServices.InitializeAsync();
            IsAnalyticsInitialized = true;
        }
    }
}
