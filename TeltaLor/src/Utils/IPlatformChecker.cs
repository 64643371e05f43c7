namespace TeltaLor.Utils
{
    /// <summary>
    /// Names the push platform of the running device.
    /// </summary>
    public interface IPlatformChecker
    {
        string GetCurrentPlatform();
    }
}
