// Stand-in for Microsoft.AppCenter.Crashes (not served here): errors go to the console and to
// Crashes.Errors; a crash is written to AppCenter.crash in the app-data folder and read back by the next Start.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport
    {
        public string Id { get; init; }
        public string StackTrace { get; init; }
        public DateTimeOffset AppErrorTime { get; init; }
    }

    public class ErrorAttachmentLog
    {
        public string Text { get; init; }

        /// <summary>
        /// The fileName is ignored here, while the real attachment keeps it as its file name along
        /// with a plain-text content type.
        /// </summary>
        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) =>
            new ErrorAttachmentLog { Text = text };
    }

    public record TrackedError(Exception Exception, IDictionary<string, string> Properties, ErrorAttachmentLog[] Attachments);

    public static class Crashes
    {
        public static readonly ConcurrentQueue<TrackedError> Errors = new ConcurrentQueue<TrackedError>();
        private static ErrorReport lastSessionCrash;
        private static bool handlerAdded;

        private static string CrashFile => Path.Combine(FileSystem.AppDataDirectory, "AppCenter.crash");

        // Called by AppCenter.Start: the previous session's crash file is read once and removed.
        internal static void Start()
        {
            lastSessionCrash = null;
            if (File.Exists(CrashFile))
            {
                var parts = File.ReadAllText(CrashFile).Split('\n', 3);
                lastSessionCrash = new ErrorReport
                {
                    Id = parts[0],
                    AppErrorTime = DateTimeOffset.Parse(parts[1], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                    StackTrace = parts[2],
                };
                File.Delete(CrashFile);
            }
            if (!handlerAdded)
            {
                handlerAdded = true;
                AppDomain.CurrentDomain.UnhandledException += (s, e) => RecordCrash((Exception)e.ExceptionObject);
            }
        }

        // What the unhandled-exception handler does; a host or test may call it to simulate a crash.
        public static void RecordCrash(Exception exception)
        {
            Console.WriteLine("[AppCenter] Crash: " + exception);
            var text = Guid.NewGuid() + "\n" + DateTimeOffset.Now.ToString("o", CultureInfo.InvariantCulture) + "\n" + exception;
            File.WriteAllText(CrashFile, text, Encoding.UTF8);
        }

        public static Task<bool> HasCrashedInLastSessionAsync() => Task.FromResult(lastSessionCrash != null);

        public static Task<ErrorReport> GetLastSessionCrashReportAsync() => Task.FromResult(lastSessionCrash);

        public static Task<bool> IsEnabledAsync() => Task.FromResult(AppCenter.IsEnabled("Crashes"));

        public static Task SetEnabledAsync(bool enabled)
        {
            AppCenter.SetEnabled("Crashes", enabled);
            return Task.CompletedTask;
        }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            if (!AppCenter.IsEnabled("Crashes"))
            {
                return;
            }
            var copy = properties == null ? null : new Dictionary<string, string>(properties);
            Errors.Enqueue(new TrackedError(exception, copy, attachments));
            Console.WriteLine("[AppCenter] Error " + exception.GetType().Name + ": " + exception.Message + AppCenter.Describe(copy));
        }
    }
}
