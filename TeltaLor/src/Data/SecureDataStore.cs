/*
 * Reuses all DataStore behavior over an Akavache secure cache, exposed under its own interface.
 */
using Akavache;

namespace TeltaLor.Data
{
    public class SecureDataStore : DataStore, ISecureDataStore
    {
        public SecureDataStore(ISecureBlobCache secureStorage) : base(secureStorage)
        {
        }
    }
}
