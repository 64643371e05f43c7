/*
 * Sits in an HttpClient handler pipeline. It logs the method and URI before passing the request
 * on, then logs them again with the numeric status code.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace TeltaLor.Utils
{
    /// <summary>
    /// Writes each request and its response status to the debug output.
    /// </summary>
    public class HttpLoggingHandler : DelegatingHandler
    {
        public HttpLoggingHandler(HttpMessageHandler innerHandler) : base(innerHandler)
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Debug.WriteLine($"HTTP {request.Method} {request.RequestUri}");
            // ConfigureAwait(false) keeps the continuation off the caller's context. If the inner
            // handler throws, the second line is never written.
            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            Debug.WriteLine($"HTTP {request.Method} {request.RequestUri} -> {(int?)response?.StatusCode}");
            return response;
        }
    }
}
