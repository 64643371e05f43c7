namespace TeltaLor.Domain.Models
{
    /// <summary>
    /// Outcome of a server call; failures carry a user-facing Message. Every response derives from it.
    /// </summary>
    public class Simple
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
