// Stand-in for Xamarin.Essentials' storage (the device part is missing on net10.0): FileSystem,
// Preferences, SecureStorage and VersionTracking, kept as JSON files in the app-data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        // TELTALOR_DATA is read on every call, so a host can point a new app start elsewhere.
        public static string AppDataDirectory
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("TELTALOR_DATA");
                if (string.IsNullOrEmpty(dir))
                {
                    var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    dir = Path.Combine(string.IsNullOrEmpty(local) ? Path.GetTempPath() : local, "TeltaLor");
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    internal static class KeyValueFile
    {
        private static readonly object Gate = new object();

        public static Dictionary<string, string> Load(string name)
        {
            lock (Gate)
            {
                var path = Path.Combine(FileSystem.AppDataDirectory, name);
                return File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
            }
        }

        public static void Change(string name, Action<Dictionary<string, string>> change)
        {
            lock (Gate)
            {
                var values = Load(name);
                change(values);
                File.WriteAllText(Path.Combine(FileSystem.AppDataDirectory, name), JsonSerializer.Serialize(values));
            }
        }
    }

    public static class Preferences
    {
        private const string FileName = "preferences.json";

        public static string Get(string key, string defaultValue)
            => KeyValueFile.Load(FileName).TryGetValue(key, out var value) ? value : defaultValue;

        public static void Set(string key, string value) => KeyValueFile.Change(FileName, values => values[key] = value);
    }

    // Plain JSON stands in for the device keystore.
    public static class SecureStorage
    {
        private const string FileName = "securestorage.json";

        public static Task<string> GetAsync(string key)
            => Task.FromResult(KeyValueFile.Load(FileName).TryGetValue(key, out var value) ? value : null);

        public static Task SetAsync(string key, string value)
        {
            KeyValueFile.Change(FileName, values => values[key] = value);
            return Task.CompletedTask;
        }

        public static void RemoveAll() => KeyValueFile.Change(FileName, values => values.Clear());
    }

    // The versions and builds seen so far are kept in the preferences file.
    public static class VersionTracking
    {
        private const string VersionsKey = "VersionTracking.Versions";
        private const string BuildsKey = "VersionTracking.Builds";
        private static readonly Version AppVersion = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0, 0);
        private static List<string> buildsBefore = new List<string>();

        // The entry assembly's version; a host may set others to stand for an update.
        public static string CurrentVersion { get; set; } = AppVersion.ToString(3);

        public static string CurrentBuild { get; set; } = AppVersion.ToString();

        public static bool IsFirstLaunchEver { get; private set; }

        public static string PreviousVersion { get; private set; }

        public static void Track()
        {
            var versions = Split(Preferences.Get(VersionsKey, ""));
            buildsBefore = Split(Preferences.Get(BuildsKey, ""));
            IsFirstLaunchEver = versions.Count == 0;
            versions.Remove(CurrentVersion);
            PreviousVersion = versions.LastOrDefault();
            versions.Add(CurrentVersion);
            Preferences.Set(VersionsKey, string.Join("|", versions));
            Preferences.Set(BuildsKey, string.Join("|", buildsBefore.Union(new[] { CurrentBuild })));
        }

        // True when the build had not been seen before the last Track.
        public static bool IsFirstLaunchForBuild(string build) => !buildsBefore.Contains(build);

        private static List<string> Split(string text) => text.Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();
    }
}
