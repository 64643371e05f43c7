namespace TeltaLor.Domain.Authentication
{
    /// <summary>
    /// Immutable: all three values are set only through the constructor.
    /// </summary>
    public class LoginRequest
    {
        public LoginRequest(string username, string password, string grantType)
        {
            Username = username;
            Password = password;
            GrantType = grantType;
        }

        public string Username { get; }
        public string Password { get; }
        public string GrantType { get; }
    }
}
