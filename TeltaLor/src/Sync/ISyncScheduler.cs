using System;
using System.Collections.Generic;

namespace TeltaLor.Sync
{
    /// <summary>
    /// Runs each added sync every interval until it is removed.
    /// </summary>
    public interface ISyncScheduler
    {
        IEnumerable<ISyncSchedule> Subscriptions { get; }
        void AddSync<T>(string name, Action action);
        void RemoveSync<T>(string name);
        void RemoveAll();
    }
}
