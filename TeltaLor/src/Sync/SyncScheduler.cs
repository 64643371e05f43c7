using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace TeltaLor.Sync
{
    /// <summary>
    /// Runs each sync on the thread pool every interval, starting one interval after it is added.
    /// A sync added again under the same type and name replaces the earlier one.
    /// </summary>
    public class SyncScheduler : ISyncScheduler
    {
        private readonly TimeSpan interval;
        private readonly IScheduler scheduler;
        private readonly Dictionary<(Type, string), (ISyncSchedule Schedule, IDisposable Subscription)> syncs =
            new Dictionary<(Type, string), (ISyncSchedule, IDisposable)>();

        public SyncScheduler(TimeSpan interval, IScheduler scheduler = null)
        {
            this.interval = interval;
            this.scheduler = scheduler ?? TaskPoolScheduler.Default;
        }

        public IEnumerable<ISyncSchedule> Subscriptions
        {
            get { lock (syncs) return syncs.Values.Select(sync => sync.Schedule).ToList(); }
        }

        public void AddSync<T>(string name, Action action)
        {
            var schedule = new SyncSchedule<T>(name, action);
            // A failed run is dropped so that the next interval still runs.
            var subscription = Observable.Interval(interval, scheduler).Subscribe(_ =>
            {
                try { schedule.Action(); } catch (Exception) { }
            });

            lock (syncs)
            {
                RemoveSync<T>(name);
                syncs[(typeof(T), name)] = (schedule, subscription);
            }
        }

        public void RemoveSync<T>(string name)
        {
            lock (syncs)
            {
                if (syncs.Remove((typeof(T), name), out var sync)) sync.Subscription.Dispose();
            }
        }

        public void RemoveAll()
        {
            lock (syncs)
            {
                foreach (var sync in syncs.Values) sync.Subscription.Dispose();
                syncs.Clear();
            }
        }
    }
}
