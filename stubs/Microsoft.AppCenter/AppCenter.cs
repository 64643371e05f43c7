// Stand-in for Microsoft.AppCenter (not served here): Start and SetUserId, written to the console.
// Start turns the crash file of the previous session into "last session's crash" (see Crashes).
using System;
using System.IO;
using Xamarin.Essentials;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Console.WriteLine("[AppCenter] Start: " + string.Join(", ", Array.ConvertAll(services, s => s.Name)));
            if (Array.IndexOf(services, typeof(Crashes.Crashes)) >= 0)
            {
                Crashes.Crashes.Start();
            }
        }

        public static void SetUserId(string userId)
        {
            Console.WriteLine("[AppCenter] UserId: " + userId);
        }

        // A module is enabled unless its marker file exists in the app-data folder, so the state
        // outlives the process as the real SDK's does.
        internal static bool IsEnabled(string module) =>
            !File.Exists(Path.Combine(FileSystem.AppDataDirectory, "AppCenter." + module + ".disabled"));

        internal static void SetEnabled(string module, bool enabled)
        {
            var path = Path.Combine(FileSystem.AppDataDirectory, "AppCenter." + module + ".disabled");
            if (enabled)
            {
                File.Delete(path);
            }
            else
            {
                File.WriteAllText(path, "");
            }
        }

        internal static string Describe(System.Collections.Generic.IDictionary<string, string> properties) =>
            properties == null ? "" : " {" + string.Join(", ", System.Linq.Enumerable.Select(properties, p => p.Key + "=" + p.Value)) + "}";
    }
}
