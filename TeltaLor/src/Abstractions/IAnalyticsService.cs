using System.Collections.Generic;
using System.Threading.Tasks;

namespace TeltaLor.Abstractions
{
    /// <summary>
    /// Analytics service, allows for you to track events
    /// </summary>
    public interface IAnalyticsService
    {
        /// <summary>
        /// Tracks an event
        /// </summary>
        /// <param name="name">Name of the event</param>
        /// <param name="metadata">Additional metadata (if any)</param>
        void TrackEvent(string name, IDictionary<string, string> metadata = null);
        /// <summary>
        /// Sets if the analytics should be enabled
        /// </summary>
        Task SetEnabled(bool enabled);
        /// <summary>
        /// Checks if analytics is enabled
        /// </summary>
        Task<bool> IsEnabled();
    }
}
