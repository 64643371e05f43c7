namespace TeltaLor.Async
{
    /// <summary>
    /// Helpers for async code, imported statically by the demand services.
    /// </summary>
    public static class AsyncHelpers
    {
    }
}
