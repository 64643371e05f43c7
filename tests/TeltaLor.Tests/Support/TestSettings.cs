using Xunit;

// The app keeps its services, caches and device folder in process-wide state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
