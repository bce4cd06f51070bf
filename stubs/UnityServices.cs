// Stand-in for Unity Gaming Services (Unity.Services.Core and Unity.Services.Analytics), which
// can't be had here: only the members that Fennelia.Analytics calls. Events are written to
// standard output instead of being sent to a server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    /// <summary>
    /// Entry point of Unity Gaming Services.
    /// </summary>
    public static class UnityServices
    {
        /// <summary>
        /// Initializes the services; completes at once.
        /// </summary>
        public static Task InitializeAsync()
        {
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Analytics
{
    /// <summary>
    /// Analytics service that queues events and writes them to standard output when flushed.
    /// </summary>
    public class AnalyticsService
    {
        public static AnalyticsService Instance { get; } = new AnalyticsService();

        private readonly List<KeyValuePair<string, IDictionary<string, object>>> _queue =
            new List<KeyValuePair<string, IDictionary<string, object>>>();
        private readonly string _userId = Guid.NewGuid().ToString("N");
        private bool _optedOut;

        private AnalyticsService()
        {
            // What is still queued is sent when the process exits, as the service sends on its own.
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => Flush();
        }

        public string PrivacyUrl => "http://localhost/privacy?userId=" + _userId;

        public string GetAnalyticsUserID()
        {
            return _userId;
        }

        /// <summary>
        /// Queues an event, unless the player opted out.
        /// </summary>
        public void CustomData(string eventName, IDictionary<string, object> parameters)
        {
            if (!_optedOut)
            {
                _queue.Add(new KeyValuePair<string, IDictionary<string, object>>(eventName, parameters));
            }
        }

        /// <summary>
        /// Writes each queued event on one line, with its parameters as name=value, and empties the queue.
        /// </summary>
        public void Flush()
        {
            foreach (var queued in _queue)
            {
                Console.WriteLine("Analytics event " + queued.Key + ": " +
                                  string.Join(", ", queued.Value.Select(p => p.Key + "=" + p.Value)));
            }

            _queue.Clear();
        }

        /// <summary>
        /// Drops every event sent after it.
        /// </summary>
        public void OptOut()
        {
            _optedOut = true;
        }
    }
}
