/*
 * Declares a key-value object cache in which every operation returns an observable, so callers
 * chain reads, writes and removals as reactive streams; each fetch method comes as a pair taking
 * either an observable or a task factory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Refit;

namespace TeltaLor.Data
{
    public interface IDataStore
    {
        IObservable<T> GetObject<T>(string key);
        IObservable<Unit> InsertObject(string key, object value);
        IObservable<Unit> Remove(string key);
        IObservable<Unit> RemoveAll();
        IObservable<Unit> RemoveAll<T>();
        IObservable<Unit> Vacuum();
        /// <summary>
        /// Pairs with the task-based overload below, differing only in whether fetchFunc yields an
        /// observable or a task.
        /// </summary>
        IObservable<T> GetOrFetchObject<T>(string key, Func<IObservable<T>> fetchFunc,
            DateTimeOffset? absoluteExpiration = null);
        IObservable<IEnumerable<T>> GetAllObjects<T>();
        /// <summary>
        /// Unlike GetOrFetchObject, adds a predicate deciding when to refetch, one validating
        /// cached values, and a flag for invalidating on error.
        /// </summary>
        IObservable<T> GetAndFetchLatest<T>(string key, Func<IObservable<T>> fetchFunc,
            Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null,
            bool shouldInvalidateOnError = false, Func<T, bool> cacheValidationPredicate = null);
        IObservable<T> GetAndFetchLatest<T>(string key, Func<Task<T>> fetchFunc,
            Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null,
            bool shouldInvalidateOnError = false, Func<T, bool> cacheValidationPredicate = null);
        IObservable<T> GetOrFetchObject<T>(string key, Func<Task<T>> fetchFunc,
            DateTimeOffset? absoluteExpiration = null);

        IObservable<Unit> Flush();
        /// <summary>
        /// Generic overload of the untyped InsertObject above, adding an optional absolute
        /// expiration.
        /// </summary>
        IObservable<Unit> InsertObject<T>(string key, T value, DateTimeOffset? absoluteExpiration = null);
    }
}
