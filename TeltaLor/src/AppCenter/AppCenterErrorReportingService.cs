/*
 * Forwards error reporting to App Center Crashes: the enabled flag is read and written
 * asynchronously, and handled exceptions are recorded with optional string properties.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TeltaLor.Abstractions;
using Microsoft.AppCenter.Crashes;

namespace TeltaLor.AppCenter
{
    public class AppCenterErrorReportingService : IErrorReportingService
    {
        public void GenerateTestCrash()
        {
        }

        public Task SetEnabled(bool enabled)
        {
            return Crashes.SetEnabledAsync(enabled);
        }

        public Task<bool> IsEnabled()
        {
            return Crashes.IsEnabledAsync();
        }

        /// <summary>
        /// Records an exception the caller already caught; metadata, when given, travels with it as
        /// key-value properties.
        /// </summary>
        public void TrackError(Exception ex, IDictionary<string, string> metadata = null)
        {
            Crashes.TrackError(ex, metadata);
        }
    }
}
