/*
 * Pairs a named action with the type argument T, which is captured once as a Type value.
 */
using System;

namespace TeltaLor.Sync
{
    public class SyncSchedule<T> : ISyncSchedule
    {
        public SyncSchedule(string name, Action action)
        {
            Action = action;
            Name = name;
            Type = typeof(T);
        }

        public Action Action { get; }
        public string Name { get; }
        public Type Type { get; }
    }
}
