namespace TeltaLor.Sync
{
    /// <summary>
    /// A service whose data is refreshed in the background while the user is signed in.
    /// </summary>
    public interface ICanSync
    {
        void StartSync();
        void StopSync();
    }
}
