/*
 * The static constructor touches both Akavache SQLite blob cache types so the assembly references
 * them.
 */
using Akavache.Sqlite3;

namespace TeltaLor.Utils
{
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            _ = typeof(SQLitePersistentBlobCache).FullName;
            _ = typeof(SQLiteEncryptedBlobCache).FullName;
        }
    }
}
