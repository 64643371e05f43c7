/*
 * Empties the four Akavache caches on the first launch of a new build whose version string differs
 * from the previous one, never on a first install. Xamarin.Essentials version tracking drives the
 * check, and each cache is invalidated and then vacuumed.
 */
using Akavache;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;

namespace TeltaLor.Utils
{
    public static class AkavacheHelper
    {
        public static void ClearCachesOnNewMajorVersion()
        {
            if (!VersionTracking.IsFirstLaunchEver)
            {
                if (VersionTracking.IsFirstLaunchForBuild(VersionTracking.CurrentBuild))
                {
                    // A null previous version becomes "0", so the caches are still cleared unless
                    // the current version is also "0".
                    var lastVersion = VersionTracking.PreviousVersion ?? "0";
                    if (VersionTracking.CurrentVersion != lastVersion)
                    {
                        ClearCaches();
                    }
                }
            }
        }

        private static void ClearCaches()
            => new IBlobCache[] { BlobCache.LocalMachine, BlobCache.Secure, BlobCache.UserAccount, BlobCache.InMemory }.ForEach(cache => cache.Clear());

        private static void Clear(this IBlobCache cache)
        {
            cache.InvalidateAll();
            cache.Vacuum();
        }
    }
}
