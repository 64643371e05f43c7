// Stand-in for Microsoft.AppCenter.Analytics (not served here): events are written to the console
// and kept in Analytics.Events for the tests; nothing is sent anywhere.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Analytics
{
    public record TrackedEvent(string Name, IDictionary<string, string> Properties);

    public static class Analytics
    {
        public static readonly ConcurrentQueue<TrackedEvent> Events = new ConcurrentQueue<TrackedEvent>();

        public static Task<bool> IsEnabledAsync() => Task.FromResult(AppCenter.IsEnabled("Analytics"));

        public static Task SetEnabledAsync(bool enabled)
        {
            AppCenter.SetEnabled("Analytics", enabled);
            return Task.CompletedTask;
        }

        /// <summary>
        /// No limits apply here, while the real SDK caps event names at 256 characters and
        /// properties at 20 per event.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!AppCenter.IsEnabled("Analytics"))
            {
                return;
            }
            var copy = properties == null ? null : new Dictionary<string, string>(properties);
            Events.Enqueue(new TrackedEvent(name, copy));
            Console.WriteLine("[AppCenter] Event " + name + AppCenter.Describe(copy));
        }
    }
}
