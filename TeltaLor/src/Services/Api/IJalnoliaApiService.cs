namespace TeltaLor.Services.Api
{
    /// <summary>
    /// The API's channels: two authenticated ones (user-initiated and background traffic) and one
    /// without a token.
    /// </summary>
    public interface IJalnoliaApiService
    {
        string BaseAddress { get; set; }
        IJalnoliaApi UserInitiated { get; }
        IJalnoliaApi Background { get; }
        IJalnoliaApi Unauthenticated { get; }
    }
}
