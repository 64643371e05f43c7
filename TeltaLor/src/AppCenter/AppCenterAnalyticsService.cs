/*
 * Forwards analytics calls to the App Center Analytics static API, so callers depend only on
 * IAnalyticsService; the enabled flag is read and written asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TeltaLor.Abstractions;
using Microsoft.AppCenter.Analytics;

namespace TeltaLor.AppCenter
{
    public class AppCenterAnalyticsService : IAnalyticsService
    {
        public Task<bool> IsEnabled()
        {
            return Analytics.IsEnabledAsync();
        }

        public Task SetEnabled(bool enabled)
        {
            return Analytics.SetEnabledAsync(enabled);
        }

        /// <summary>
        /// Metadata defaults to null and is passed through unchanged.
        /// </summary>
        public void TrackEvent(string name,
            IDictionary<string, string> metadata = null)
        {
            Analytics.TrackEvent(name, metadata);
        }
    }
}
