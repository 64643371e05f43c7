// Stand-in for the Akavache package (not served here): key/value caches of JSON entries with a
// created-at time and an optional absolute expiry; the device caches each live in one file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Akavache.Sqlite3;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Akavache
{
    // Every call does its work at once and returns a finished observable; a missing or expired
    // key gives KeyNotFoundException.
    public interface IBlobCache
    {
        /// <summary>
        /// Takes JSON text and the stored type here; Akavache's Insert takes a byte array, and its
        /// Get returns one.
        /// </summary>
        IObservable<Unit> Insert(string key, string json, Type type, DateTimeOffset? absoluteExpiration = null);
        IObservable<string> Get(string key);
        IObservable<IEnumerable<string>> GetAllKeys(Type type = null);
        IObservable<DateTimeOffset?> GetCreatedAt(string key);
        IObservable<Unit> Invalidate(string key);
        IObservable<Unit> InvalidateAll();
        IObservable<Unit> Vacuum();
        IObservable<Unit> Flush();
    }

    public interface ISecureBlobCache : IBlobCache
    {
    }

    public class InMemoryBlobCache : IBlobCache
    {
        private readonly object gate = new object();
        private Dictionary<string, Entry> entries;

        protected class Entry
        {
            public string Type, Json;
            public DateTimeOffset CreatedAt;
            public DateTimeOffset? ExpiresAt;

            public bool IsLive() => ExpiresAt == null || ExpiresAt > DateTimeOffset.Now;
        }

        protected virtual Dictionary<string, Entry> Load() => new Dictionary<string, Entry>();

        protected virtual void Save(Dictionary<string, Entry> all)
        {
        }

        public IObservable<Unit> Insert(string key, string json, Type type, DateTimeOffset? absoluteExpiration = null)
            => Use(true, all => all[key] = new Entry { Type = type.FullName, Json = json, CreatedAt = DateTimeOffset.Now, ExpiresAt = absoluteExpiration }, Unit.Default);

        public IObservable<string> Get(string key)
            => Use(false, all => Find(all, key)?.Json ?? throw new KeyNotFoundException($"The key '{key}' is not in the cache."));

        public IObservable<IEnumerable<string>> GetAllKeys(Type type = null)
            => Use(false, all => (IEnumerable<string>)all.Where(p => p.Value.IsLive() && (type == null || p.Value.Type == type.FullName)).Select(p => p.Key).ToList());

        public IObservable<DateTimeOffset?> GetCreatedAt(string key) => Use(false, all => Find(all, key)?.CreatedAt);

        public IObservable<Unit> Invalidate(string key) => Use(true, all => all.Remove(key), Unit.Default);

        public IObservable<Unit> InvalidateAll() => Use(true, all => all.Clear(), Unit.Default);

        /// <summary>
        /// Only removes expired entries here, and for the file caches rewrites the file; Akavache's
        /// SQLite caches also compact the database file.
        /// </summary>
        public IObservable<Unit> Vacuum()
            => Use(true, all => all.Where(p => !p.Value.IsLive()).Select(p => p.Key).ToList().ForEach(key => all.Remove(key)), Unit.Default);

        public IObservable<Unit> Flush() => Use(true, all => { }, Unit.Default);

        private static Entry Find(Dictionary<string, Entry> all, string key)
            => all.TryGetValue(key, out var entry) && entry.IsLive() ? entry : null;

        private IObservable<T> Use<T>(bool write, Action<Dictionary<string, Entry>> action, T result)
            => Use(write, all => { action(all); return result; });

        private IObservable<T> Use<T>(bool write, Func<Dictionary<string, Entry>, T> action)
        {
            try
            {
                lock (gate)
                {
                    entries ??= Load();
                    var result = action(entries);
                    if (write)
                    {
                        Save(entries);
                    }
                    return Observable.Return(result);
                }
            }
            catch (Exception ex)
            {
                return Observable.Throw<T>(ex);
            }
        }
    }

    public static class BlobCache
    {
        private static readonly object Gate = new object();
        private static IBlobCache localMachine, userAccount, inMemory;
        private static ISecureBlobCache secure;

        public static IBlobCache LocalMachine => Started(() => localMachine);

        public static ISecureBlobCache Secure => Started(() => secure);

        public static IBlobCache UserAccount => Started(() => userAccount);

        public static IBlobCache InMemory => Started(() => inMemory);

        // New caches: the file ones read the app-data folder again on first use.
        internal static void Start(string applicationName)
        {
            lock (Gate)
            {
                localMachine = new SQLitePersistentBlobCache(applicationName + ".LocalMachine.json");
                secure = new SQLiteEncryptedBlobCache(applicationName + ".Secure.json");
                userAccount = new SQLitePersistentBlobCache(applicationName + ".UserAccount.json");
                inMemory = new InMemoryBlobCache();
            }
        }

        private static T Started<T>(Func<T> cache)
        {
            lock (Gate)
            {
                if (inMemory == null)
                {
                    Start("Akavache");
                }
                return cache();
            }
        }
    }

    public static class Registrations
    {
        public static void Start(string applicationName) => BlobCache.Start(applicationName);
    }
}

namespace Akavache.Sqlite3
{
    // Named as the app's linker list names it; it keeps its entries in a JSON file, not SQLite.
    public class SQLitePersistentBlobCache : InMemoryBlobCache
    {
        private readonly string fileName;
        private string path;

        public SQLitePersistentBlobCache(string fileName) => this.fileName = fileName;

        protected override Dictionary<string, Entry> Load()
        {
            path = Path.Combine(FileSystem.AppDataDirectory, fileName);
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(path))
                : new Dictionary<string, Entry>();
        }

        protected override void Save(Dictionary<string, Entry> all)
        {
            File.WriteAllText(path + ".tmp", JsonConvert.SerializeObject(all));
            File.Move(path + ".tmp", path, true);
        }
    }

    // Plain JSON too: it stands in for the encrypted device store.
    public class SQLiteEncryptedBlobCache : SQLitePersistentBlobCache, ISecureBlobCache
    {
        public SQLiteEncryptedBlobCache(string fileName) : base(fileName)
        {
        }
    }
}
