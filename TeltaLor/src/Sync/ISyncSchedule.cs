using System;

namespace TeltaLor.Sync
{
    /// <summary>
    /// One named action that the scheduler runs on every interval.
    /// </summary>
    public interface ISyncSchedule
    {
        Action Action { get; }
        string Name { get; }
        Type Type { get; }
    }
}
