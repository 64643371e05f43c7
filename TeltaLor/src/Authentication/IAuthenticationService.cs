using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using TeltaLor.Data;
using TeltaLor.Domain.Authentication;
using TeltaLor.Domain.Models;
using Newtonsoft.Json;
using Polly;
using Refit;

namespace TeltaLor.Authentication
{
    /// <summary>
    /// Contract for the user's session: signing in and out, token refresh, password reset and the
    /// logged-in state.
    /// </summary>
    public interface IAuthenticationService
    {
        /// <summary>
        /// clearData defaults to true, so callers that pass nothing get that behaviour; pass false
        /// explicitly to opt out.
        /// </summary>
        Task<AccessToken> Login(LoginRequest request, bool clearData = true);

        /// <summary>
        /// Logs out the user
        /// </summary>
        Task Logout();

        /// <summary>
        /// Refreshes the users token
        /// </summary>
        /// <param name="currentToken">The users current token</param>
        /// <returns>New access token with refreshed expiration</returns>
        Task<AccessToken> RefreshToken(AccessToken currentToken);

        /// <summary>
        /// Gets the current users token
        /// </summary>
        Task<AccessToken> GetToken();

        /// <summary>
        /// Handles the workflow for forgotten password
        /// </summary>
        Task<Simple> ForgotPassword(string username);

        /// <summary>
        /// This is a connectable observable, so subscribers get no values until Connect is called
        /// on it.
        /// </summary>
        IConnectableObservable<bool> LoggedIn { get; }

        /// <summary>
        /// Checks to see if the user is logged in or not
        /// </summary>
        /// <returns>True if the user is logged in</returns>
        bool CheckLoggedIn();

        /// <summary>
        /// Gets the current username
        /// </summary>
        /// <returns>Username</returns>
        string GetUsername();
    }
}
