/*
 * Signs users in against a token endpoint at baseAddress + "/token", keeps the resulting token as
 * JSON in Xamarin.Essentials SecureStorage under "Token", and publishes the signed-in state
 * through LoggedIn. Login and RefreshToken share one path: post a form, read the body as an
 * AccessToken, and on a success status save it and emit true. GetToken reads the stored token back
 * and passes it to RefreshToken when it fails IsValid. Logout and a clearing Login wipe the
 * injected stores and SecureStorage first, and the username goes to Preferences for GetUsername.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using TeltaLor.Abstractions;
using TeltaLor.Data;
using TeltaLor.Domain.Authentication;
using TeltaLor.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polly;
using Xamarin.Essentials;
using Xamarin.Forms;
using Resource = TeltaLor.Resources.AppResource;

namespace TeltaLor.Authentication
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly string baseAddress;
        private readonly IAnalyticsService analyticsService;
        private readonly IErrorReportingService errorReportingService;
        private readonly ISecureDataStore secureStorage;
        private readonly IDataStore storage;
        /// <summary>
        /// Built once in InitializeHttpClient and reused for every request from this instance.
        /// </summary>
        private HttpClient httpClient;

        /// <summary>
        /// Hot view of loggedIn: because it goes through Publish rather than a replay, a subscriber
        /// gets only values emitted after it subscribes, not the current one.
        /// </summary>
        public IConnectableObservable<bool> LoggedIn { get; private set; }

        /// <summary>
        /// Starts at false; EmitIfChanged compares against its Value to avoid repeated true
        /// emissions.
        /// </summary>
        private readonly BehaviorSubject<bool> loggedIn = new BehaviorSubject<bool>(false);

        public AuthenticationService(string baseAddress,
            ISecureDataStore secureStorage = null,
            IDataStore storage = null,
            IErrorReportingService errorReportingService = null,
            IAnalyticsService analyticsService = null)
        {
            this.baseAddress = baseAddress;
            this.analyticsService = analyticsService.Locate();
            this.errorReportingService = errorReportingService.Locate();
            this.storage = storage.Locate();
            this.secureStorage = secureStorage.Locate();
            // The client must exist before any request method runs, so it is created in the
            // constructor.
            InitializeHttpClient();

            // Connecting at once makes the stream hot, so emissions from loggedIn flow even before
            // anyone subscribes.
            LoggedIn = loggedIn.AsObservable().Publish();
            LoggedIn.Connect();
        }

        public async Task<AccessToken> Login(LoginRequest request, bool clearData = true)
        {
            try
            {
                // With clearData true, the previous user's cached and secure data, including the
                // stored token, are removed before the new sign-in.
                if (clearData) await ClearData();
                // This sets the protocol for the whole process, not just this client.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                // Password grant form; the client id and secret go with every token request.
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"username", request.Username},
                    {"password", request.Password},
                    {"grant_type", request.GrantType},
                    {"client_id", ClientId},
                    {"client_secret", ClientSecret}
                });
                var uri = baseAddress + "/token";
                using (var response = await httpClient.PostAsync(uri, content))
                {
                    // The body is read before the status check, so a failed sign-in still returns
                    // the server's parsed body with Success cleared; if the read yields null, the
                    // Success assignment throws and the catch handles it.
                    var accessToken = await response.Content.ReadAsObjectAsync<AccessToken>();

                    if (response.IsSuccessStatusCode)
                    {
                        accessToken.Success = true;

                        // Saving comes before the emission so a subscriber reacting to true can
                        // already read the token through GetToken.
                        await SaveToken(accessToken);
                        // Only a change from false emits, so signing in again while signed in
                        // raises nothing.
                        EmitIfChanged(true);
                        SaveUsername(request.Username);
                        SetAppCenterUserId(request.Username);
                    }
                    else
                    {
                        accessToken.Success = false;
                    }

                    return accessToken;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including network errors, is reported and turned into a failed
                // token carrying a localized message, so Login does not throw.
                errorReportingService.TrackError(ex);
                return new AccessToken {Success = false, ErrorDescription = Resource.FailedToSignIn};
            }
        }

        private void SetAppCenterUserId(string username)
        {
            Microsoft.AppCenter.AppCenter.SetUserId(username);
        }

        private void SaveUsername(string username)
        {
            Preferences.Set("Username", username);
        }

        /// <summary>
        /// Pushes value only when it differs from the current one; Logout bypasses this and always
        /// emits false.
        /// </summary>
        private void EmitIfChanged(bool value)
        {
            if (loggedIn.Value != value)
            {
                loggedIn.OnNext(value);
            }
        }

        public async Task Logout()
        {
            // Clearing runs first so subscribers reacting to false find the stores already empty.
            await ClearData();
            loggedIn.OnNext(false);
        }

        public async Task<AccessToken> RefreshToken(AccessToken currentToken)
        {
            // Stays null when the failure happens before a response arrives, which is why the
            // catch and finally use null-conditional access.
            HttpResponseMessage response = null;
            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                // GetToken passes null here when the stored JSON deserializes to null; the failure
                // is reported and returned with Message set rather than ErrorDescription.
                if (currentToken == null)
                {
                    errorReportingService.TrackError(new Exception(Resource.AccessTokenWasCleared));
                    return new AccessToken
                    {
                        Success = false,
                        Message = Resource.FailedToRefreshAccessToken
                    };
                }

                // Refresh grant: the client credentials plus the stored refresh token.
                var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    {"grant_type", "refresh_token"},
                    {"client_id", ClientId},
                    {"client_secret", ClientSecret},
                    {"refresh_token", currentToken.RefreshToken}
                });
                var uri = baseAddress + "/token";
                // Kept outside a using block so the catch can still read its reason phrase; it is
                // disposed once the catch is done.
                response = await httpClient.PostAsync(uri, content);
                var accessToken = await response.Content.ReadAsObjectAsync<AccessToken>();

                if (response.IsSuccessStatusCode)
                {
                    accessToken.Success = true;

                    // Only a success overwrites the stored token; a failed refresh leaves the old
                    // one in SecureStorage.
                    await SaveToken(accessToken);
                    EmitIfChanged(true);
                }
                else
                {
                    accessToken.Success = false;
                }

                return accessToken;
            }
            catch (Exception ex)
            {
                var data = new Dictionary<string, string>();
                // The reason phrase is null when the exception came before any response.
                data.Add("response_reason_phrase", response?.ReasonPhrase);
                data.Add("response", response?.Content?.ToString());
                errorReportingService.TrackError(ex, data);
                return new AccessToken {Success = false, ErrorDescription = Resource.FailedToRefreshAccessToken};
            }
            finally
            {
                // Runs on every path, including the early return for a null token, where response
                // is still null.
                response?.Dispose();
            }
        }

        public async Task<AccessToken> GetToken()
        {
            try
            {
                // Reads from Xamarin.Essentials SecureStorage, the same store SaveToken writes,
                // not the injected secureStorage.
                var combinedString = await SecureStorage.GetAsync("Token");
                // No stored token means not signed in: null is returned and no refresh is
                // attempted.
                if (string.IsNullOrEmpty(combinedString)) return null;
                var tokenInfo = JsonConvert.DeserializeObject<AccessToken>(combinedString);
                // Example: a stored token whose IsValid returns false goes to RefreshToken, and
                // the refreshed result is returned instead.
                if (tokenInfo == null || tokenInfo.IsValid() == false)
                    return await RefreshToken(tokenInfo);

                return tokenInfo;
            }
            catch (Exception ex)
            {
                errorReportingService.TrackError(ex);
                // A read or parse failure yields a default AccessToken rather than null.
                return new AccessToken();
            }
        }

        public bool CheckLoggedIn()
        {
            // Blocks the caller until GetToken, and any refresh it triggers, completes; a null
            // token counts as false.
            var loginResult = Task.Run(async () => await GetToken())?.Result?.IsValid() ?? false;
            // Emits unconditionally, so subscribers may see the same value twice.
            loggedIn.OnNext(loginResult);
            return loginResult;
        }

        public string GetUsername()
        {
            // Empty string when no sign-in has saved a username.
            return Preferences.Get("Username", "");
        }

        /// <summary>
        /// Failures are reported and swallowed, so Login and RefreshToken still report success even
        /// if the token was not persisted.
        /// </summary>
        private async Task SaveToken(AccessToken accessToken)
        {
            try
            {
                var serializedToken = JsonConvert.SerializeObject(accessToken);
                await SecureStorage.SetAsync("Token", serializedToken);
            }
            catch (Exception ex)
            {
                errorReportingService.TrackError(ex);
            }
        }

        private async Task ClearData()
        {
            var data = new Dictionary<string, string>();
            // The current stack trace is attached so the analytics event shows which caller
            // cleared the data.
            data.Add("stacktrace", Environment.StackTrace);
            analyticsService.TrackEvent("Data was cleared", data);
            // Awaiting an observable waits for its last value, so each injected store finishes
            // invalidating before the next starts.
            await storage.RemoveAll();
            await secureStorage.RemoveAll();
            // The Essentials SecureStorage holding the token is cleared last; its RemoveAll is
            // synchronous.
            SecureStorage.RemoveAll();
        }

        private void InitializeHttpClient()
        {
            // Server certificates are accepted or rejected by
            // X509.ValidateAgainstCertificateAuthority instead of the platform's default check.
            httpClient = new HttpClient(new HttpClientHandler
            {
                 ServerCertificateCustomValidationCallback = X509.ValidateAgainstCertificateAuthority
            });
            // Every request from this client carries this User-Agent.
            httpClient.DefaultRequestHeaders.Add("User-Agent", "Mobile");
        }

        public async Task<Domain.Models.Simple> ForgotPassword(string username)
        {
            // Username is escaped as one path segment, so reserved characters stay in the name.
            using (var response = await httpClient.GetAsync(baseAddress + $"/api/mobilev2/resetpassword/{Uri.EscapeDataString(username)}"))
            {
                // A non-success status becomes a failed Simple with a generic message; exceptions
                // from the request itself are not caught here and reach the caller.
                if (!response.IsSuccessStatusCode)
                {
                    return new Domain.Models.Simple {Message = Resource.SomethingWentWrong, Success = false};
                }

                return await response.Content.ReadAsObjectAsync<Domain.Models.Simple>();
            }
        }

        /// <summary>
        /// Both constants go into the form body of password and refresh-token requests.
        /// </summary>
        private const string ClientSecret = "YOUR_CLIENT_SECRET";
        private const string ClientId = "YOUR_CLIENT_ID";
    }
}
