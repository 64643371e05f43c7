/*
 * Wraps an Akavache IBlobCache behind IDataStore, passing nearly every call straight through and
 * returning the cache's observables. The one behavior of its own is in GetObject, which checks
 * KeyExists first so a missing key yields a default value rather than the cache's error. Remove
 * and RemoveAll map to Akavache invalidation, which deletes entries rather than marking them
 * stale.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Akavache;

namespace TeltaLor.Data
{
    public class DataStore : IDataStore
    {
        public DataStore(IBlobCache storage)
        {
            this.storage = storage;
        }

        public IObservable<T> GetObject<T>(string key)
        {
            // Without this check Akavache's GetObject signals KeyNotFoundException for a missing
            // key; example: a missing key read as a reference type yields a single null, read as
            // int a single 0.
            if (!KeyExists(key))
            {
                return Observable.Return<T>(default);
            }

            return storage.GetObject<T>(key);
        }

        public IObservable<System.Reactive.Unit> InsertObject(string key, object value)
        {
            return storage.InsertObject(key, value);
        }

        public IObservable<System.Reactive.Unit> Remove(string key)
        {
            return storage.Invalidate(key);
        }

        public IObservable<System.Reactive.Unit> RemoveAll()
        {
            // Removes every entry in this cache, whatever its type; RemoveAll<T> below removes
            // only objects stored as T.
            return storage.InvalidateAll();
        }

        public IObservable<System.Reactive.Unit> RemoveAll<T>()
        {
            return storage.InvalidateAllObjects<T>();
        }

        public IObservable<System.Reactive.Unit> Vacuum()
        {
            // Drops expired entries and compacts the cache.
            return storage.Vacuum();
        }

        public IObservable<T> GetOrFetchObject<T>(string key, Func<IObservable<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
        {
            // Returns the cached object if present and unexpired; otherwise runs fetchFunc, stores
            // its result and returns it.
            return storage.GetOrFetchObject(key, fetchFunc, absoluteExpiration);
        }

        public IObservable<IEnumerable<T>> GetAllObjects<T>()
        {
            return storage.GetAllObjects<T>();
        }

        public IObservable<T> GetAndFetchLatest<T>(string key, Func<IObservable<T>> fetchFunc, Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null, bool shouldInvalidateOnError = false, Func<T, bool> cacheValidationPredicate = null)
        {
            // May emit twice: the cached value first, then the fetched one once it arrives;
            // fetchPredicate, given the cached item's creation time, decides whether to fetch at
            // all.
            return storage.GetAndFetchLatest(key, fetchFunc, fetchPredicate, absoluteExpiration, shouldInvalidateOnError, cacheValidationPredicate);
        }

        public IObservable<T> GetAndFetchLatest<T>(string key, Func<Task<T>> fetchFunc, Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null, bool shouldInvalidateOnError = false, Func<T, bool> cacheValidationPredicate = null)
        {
            return storage.GetAndFetchLatest(key, fetchFunc, fetchPredicate, absoluteExpiration, shouldInvalidateOnError, cacheValidationPredicate);
        }

        public IObservable<T> GetOrFetchObject<T>(string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
        {
            return storage.GetOrFetchObject(key, fetchFunc, absoluteExpiration);
        }

        public IObservable<System.Reactive.Unit> Flush()
        {
            // Forces pending writes out to the backing store.
            return storage.Flush();
        }

        public IObservable<System.Reactive.Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            return storage.InsertObject(key, value, absoluteExpiration);
        }

        /// <summary>
        /// Blocks on the cache's creation-time lookup; a key without a creation time is treated as
        /// absent.
        /// </summary>
        protected bool KeyExists(string key)
        {
            return storage.GetCreatedAt(key).Wait().HasValue;
        }

        /// <summary>
        /// Assigned once in the constructor; every operation goes through it.
        /// </summary>
        private readonly IBlobCache storage;
    }
}
