// Stand-in for the Akavache package (not served here): the object API over IBlobCache; values are
// stored as Newtonsoft JSON under the type they were stored as.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Akavache
{
    public static class BlobCacheExtensions
    {
        public static IObservable<Unit> InsertObject<T>(this IBlobCache cache, string key, T value, DateTimeOffset? absoluteExpiration = null)
            => cache.Insert(key, JsonConvert.SerializeObject(value), typeof(T), absoluteExpiration);

        public static IObservable<T> GetObject<T>(this IBlobCache cache, string key)
            => cache.Get(key).Select(JsonConvert.DeserializeObject<T>);

        public static IObservable<IEnumerable<T>> GetAllObjects<T>(this IBlobCache cache)
            => cache.GetAllKeys(typeof(T)).Select(keys => (IEnumerable<T>)keys
                .SelectMany(key => cache.GetObject<T>(key).Catch(Observable.Empty<T>()).ToEnumerable()).ToList());

        public static IObservable<Unit> InvalidateAllObjects<T>(this IBlobCache cache)
        {
            foreach (var key in cache.GetAllKeys(typeof(T)).Wait())
            {
                cache.Invalidate(key);
            }
            return Observable.Return(Unit.Default);
        }

        // The cached value if present, else fetchFunc's value (fetched on subscription), stored.
        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache cache, string key, Func<IObservable<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
            => cache.GetObject<T>(key).Catch<T, KeyNotFoundException>(_ => Observable.Defer(fetchFunc)
                .SelectMany(value => cache.InsertObject(key, value, absoluteExpiration).Select(__ => value)));

        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache cache, string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
            => cache.GetOrFetchObject(key, () => fetchFunc().ToObservable(), absoluteExpiration);

        // The cached value first (if present), then the fetched one, which is stored when it passes
        // cacheValidationPredicate. A cached entry is refetched only when fetchPredicate(createdAt)
        // allows it; a failed fetch drops the entry when shouldInvalidateOnError.
        public static IObservable<T> GetAndFetchLatest<T>(this IBlobCache cache, string key, Func<IObservable<T>> fetchFunc,
            Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null,
            bool shouldInvalidateOnError = false, Func<T, bool> cacheValidationPredicate = null)
            => Observable.Defer(() =>
            {
                var createdAt = cache.GetCreatedAt(key).Wait();
                var cached = createdAt == null ? Observable.Empty<T>() : cache.GetObject<T>(key).Catch(Observable.Empty<T>());
                if (createdAt != null && fetchPredicate != null && !fetchPredicate(createdAt.Value))
                {
                    return cached;
                }
                var fetched = Observable.Defer(fetchFunc)
                    .SelectMany(value => cacheValidationPredicate == null || cacheValidationPredicate(value)
                        ? cache.InsertObject(key, value, absoluteExpiration).Select(_ => value)
                        : Observable.Return(value))
                    .Catch<T, Exception>(ex => (shouldInvalidateOnError ? cache.Invalidate(key) : Observable.Return(Unit.Default))
                        .SelectMany(_ => Observable.Throw<T>(ex)));
                return cached.Concat(fetched);
            });

        public static IObservable<T> GetAndFetchLatest<T>(this IBlobCache cache, string key, Func<Task<T>> fetchFunc,
            Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null,
            bool shouldInvalidateOnError = false, Func<T, bool> cacheValidationPredicate = null)
            => cache.GetAndFetchLatest(key, () => fetchFunc().ToObservable(), fetchPredicate, absoluteExpiration,
                shouldInvalidateOnError, cacheValidationPredicate);
    }
}
