/*
 * Attaches a freshly fetched access token to outgoing HTTP requests that already carry an
 * Authorization header. When a response is 401, it asks the authentication service for the current
 * token and refreshes it, then either logs the user out or retries the request once with a new
 * header. SendAsync sets the header, sends, and passes 401 responses to HandleUnauthorized, which
 * reuses SetAuthorizationHeader and the base send for the retry. Server certificates are checked
 * through a custom validation callback.
 */
using TeltaLor.Abstractions;
using TeltaLor.Authentication;
using TeltaLor.Domain.Authentication;
using MvvmHelpers;
using Splat;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TeltaLor.Utils
{
    public class AuthenticatedHttpClientHandler : HttpClientHandler
    {
        private readonly IAuthenticationService authenticationService;
        private readonly Func<Task<AccessToken>> getToken;
        private readonly IAnalyticsService analyticsService;

        public AuthenticatedHttpClientHandler(
            Func<Task<AccessToken>> getToken,
            IAuthenticationService authenticationService = null,
            IAnalyticsService analyticsService = null)
        {
            this.getToken = getToken;
            // Each service comes from the constructor argument when one is given, otherwise from
            // the Splat locator.
            this.analyticsService = analyticsService.Locate();
            this.authenticationService = authenticationService.Locate();

            ServerCertificateCustomValidationCallback = X509.ValidateAgainstCertificateAuthority;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            await SetAuthorizationHeader(request);

            HttpResponseMessage response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                return await HandleUnauthorized(request, response, cancellationToken);
            }

            return response;
        }

        /// <summary>
        /// The token is replaced only when the request already has an Authorization header, and its
        /// scheme is kept. If getToken yields null, the old header stays unchanged.
        /// </summary>
        private async Task SetAuthorizationHeader(HttpRequestMessage request)
        {
            var authorizationHeader = request.Headers.Authorization;
            if (authorizationHeader != null)
            {
                AccessToken newToken = await getToken.Invoke().ConfigureAwait(false);
                if (newToken != null)
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue(authorizationHeader.Scheme, newToken.Token);
                }
            }
        }

        private async Task<HttpResponseMessage> HandleUnauthorized(HttpRequestMessage request, HttpResponseMessage response, CancellationToken cancellationToken)
        {
            AccessToken accessToken = await authenticationService.GetToken();
            AccessToken refreshedToken = await authenticationService.RefreshToken(accessToken);
            // The 401 response is done with on both paths below.
            response.Dispose();

            // A null refresh result falls through to the retry. Only a non-null token whose
            // Success is false leads to logout.
            if (refreshedToken != null && !refreshedToken.Success)
            {
                analyticsService.TrackEvent("Logged out due to unauthorized and failed token refresh", null);
                await authenticationService.Logout();
                // On this path the caller of SendAsync receives null, not a response.
                return null;
            }

            // The retry takes its token from getToken, not from refreshedToken directly.
            await SetAuthorizationHeader(request);

            // The retry calls base.SendAsync, so a second 401 is returned as is and cannot loop
            // back here.
            return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }
    }
}
