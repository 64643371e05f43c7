using System;
using System.IO;
using System.Linq;
using FormsPlatform;
using Shiny;
using Xamarin.Forms;

namespace TeltaLor.Tests.Support
{
    /// <summary>
    /// Starts App as examples/Host does, against a server stand-in and a fresh device folder.
    /// </summary>
    public sealed class AppSession
    {
        public AppSession(ApiServerProcess server, string dataDirectory = null)
        {
            DataDirectory = dataDirectory ?? Directory.CreateTempSubdirectory("teltalor").FullName;
            Environment.SetEnvironmentVariable("TELTALOR_API_URL", server.Url);
            Environment.SetEnvironmentVariable("TELTALOR_DATA", DataDirectory);
            Platform.Init();
            ShinyHost.Init(new TeltaLorShinyStartup());
            Platform.Start(() => new App());
        }

        public string DataDirectory { get; }

        public App App => (App)Platform.Invoke(() => Application.Current);

        /// <summary>
        /// Waits until the page shown is a T, and returns it.
        /// </summary>
        public T WaitForPage<T>(int seconds = 20) where T : Page
        {
            Assert(() => Platform.CurrentPage is T, seconds, $"{typeof(T).Name} was not shown; {Platform.Invoke(() => Platform.CurrentPage)?.GetType().Name} was.");
            return (T)Platform.Invoke(() => Platform.CurrentPage);
        }

        /// <summary>
        /// Waits until the condition, checked on the main thread, holds.
        /// </summary>
        public static void Assert(Func<bool> condition, int seconds = 20, string message = "The condition did not hold in time.")
        {
            if (!Platform.RunUntil(() => { try { return condition(); } catch (Exception) { return false; } }, TimeSpan.FromSeconds(seconds)))
                throw new Xunit.Sdk.XunitException(message);
        }
    }
}
