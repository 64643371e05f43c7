namespace TeltaLor.Services
{
    /// <summary>
    /// Tracks whether the app is in the foreground when a push arrives.
    /// </summary>
    public interface IForegroundStateManager
    {
    }
}
