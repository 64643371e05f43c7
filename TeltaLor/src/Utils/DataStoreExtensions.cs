/*
 * Removes a key from the data store only when force is true; otherwise it completes without
 * touching the store.
 */
using TeltaLor.Data;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace TeltaLor.Utils
{
    internal static class DataStoreExtensions
    {
        public static async Task RemoveIfForced(this IDataStore storage, bool force, string key)
        {
            if (force)
            {
                await storage.Remove(key);
            }
        }
    }
}
