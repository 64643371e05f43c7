/*
 * Stores and reads a per-request timeout in the request's Properties bag under one fixed key, so
 * any code that holds only the request can read it back.
 */
using System;
using System.Net.Http;

namespace TeltaLor.Utils
{
    internal static class HttpRequestExtensions
    {
        private static readonly string TimeoutPropertyKey = "RequestTimeout";

        public static void SetTimeout(this HttpRequestMessage request, TimeSpan? timeout)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // Passing null stores null, which GetTimeout then reports as no timeout.
            request.Properties[TimeoutPropertyKey] = timeout;
        }

        public static TimeSpan? GetTimeout(this HttpRequestMessage request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            object value;
            // A missing key and a value that is not a TimeSpan both give null.
            if (request.Properties.TryGetValue(TimeoutPropertyKey, out value)
                && value is TimeSpan)
            {
                var timeout = (TimeSpan)value;
                return timeout;
            }

            return null;
        }
    }
}
