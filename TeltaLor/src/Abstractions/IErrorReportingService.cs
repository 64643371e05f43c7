using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TeltaLor.Abstractions
{
    /// <summary>
    /// Error reporting service, allows for exceptions to be sent to the server
    /// </summary>
    public interface IErrorReportingService
    {
        /// <summary>
        /// Generates a test crash for error reporting
        /// </summary>
        void GenerateTestCrash();
        /// <summary>
        /// Sets if the error reporting should be enabled
        /// </summary>
        Task SetEnabled(bool enabled);
        /// <summary>
        /// Checks if error reporting is enabled
        /// </summary>
        Task<bool> IsEnabled();
        /// <summary>
        /// Tracks a given exception
        /// </summary>
        /// <param name="ex">Exception to track</param>
        void TrackError(Exception ex, IDictionary<string, string> metadata = null);
    }
}
