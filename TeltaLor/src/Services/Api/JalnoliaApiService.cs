/*
 * Builds three Refit clients for one base address, each created lazily on first access to its
 * property. UserInitiated and Background each get their own authenticated handler, fed by the
 * getToken delegate and wrapped in a logging handler when HTTP logging is enabled. Unauthenticated
 * uses a plain handler that validates the server certificate through X509. Every client has a
 * 30-second timeout.
 */
using TeltaLor.Domain.Authentication;
using TeltaLor.HCDebug;
using TeltaLor.Utils;
using Polly;
using Refit;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace TeltaLor.Services.Api
{
    public class JalnoliaApiService : IJalnoliaApiService
    {
        private readonly Lazy<IJalnoliaApi> background;
        private readonly Lazy<IJalnoliaApi> userInitiated;
        private readonly Lazy<IJalnoliaApi> unauthenticated;

        public JalnoliaApiService(string baseAddress, Func<Task<AccessToken>> getToken)
        {
            BaseAddress = baseAddress;
            userInitiated = new Lazy<IJalnoliaApi>(() => CreateApi(CreateAuthenticatedHandler()));
            // A separate Lazy with its own handler, so the background and user-initiated channels
            // never share an HttpClient.
            background = new Lazy<IJalnoliaApi>(() => CreateApi(CreateAuthenticatedHandler()));
            unauthenticated = new Lazy<IJalnoliaApi>(() => CreateApi(new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = X509.ValidateAgainstCertificateAuthority
            }));

            HttpMessageHandler CreateAuthenticatedHandler()
            {
                var handler = new AuthenticatedHttpClientHandler(getToken);
                // The debug flag is read when a channel is first accessed, not when the service is
                // constructed.
                return DebugFlags.HttpLoggingEnabled
                    ? new HttpLoggingHandler(handler)
                    : (HttpMessageHandler)handler;
            }

            IJalnoliaApi CreateApi(HttpMessageHandler messageHandler)
            {
                var client = new HttpClient(messageHandler)
                {
                    BaseAddress = new Uri(baseAddress),
                    Timeout = TimeSpan.FromSeconds(30)
                };
                return RestService.For<IJalnoliaApi>(client);
            }
        }

        /// <summary>
        /// The clients are built from the constructor's baseAddress argument, so setting this
        /// property later does not change where they send requests.
        /// </summary>
        public string BaseAddress { get; set; }
        public IJalnoliaApi UserInitiated => userInitiated.Value;
        public IJalnoliaApi Background => background.Value;
        public IJalnoliaApi Unauthenticated => unauthenticated.Value;
    }
}
