using System;
using System.IO;
using System.Linq;
using FormsPlatform;
using Shiny;
using Syncfusion.XForms.TextInputLayout;
using TeltaLor.HCControls;
using TeltaLor.Views;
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
            EndEarlierSyncs();
            Environment.SetEnvironmentVariable("TELTALOR_API_URL", server.Url);
            Environment.SetEnvironmentVariable("TELTALOR_DATA", DataDirectory);
            Platform.Init();
            ShinyHost.Init(new TeltaLorShinyStartup());
            var signedOut = string.IsNullOrEmpty(Xamarin.Essentials.SecureStorage.GetAsync("Token").Result);
            var loginPages = 0;
            void Count(Page page) => loginPages += page is LoginPage ? 1 : 0;
            Platform.PageShown += Count;
            Platform.Start(() => new App());
            // Signed out, the start's payload request is refused and signs out once more, which
            // shows a second login page; a user signs in on that one.
            if (signedOut) Assert(() => loginPages >= 2 && Platform.CurrentPage is LoginPage);
            Platform.PageShown -= Count;
        }

        public string DataDirectory { get; }

        /// <summary>
        /// Ends the background sync of every app and service set up so far, as their processes would
        /// have ended with them: each registered a scheduler of its own, and the locator keeps them all.
        /// </summary>
        public static void EndEarlierSyncs()
        {
            foreach (var scheduler in Splat.Locator.Current.GetServices<TeltaLor.Sync.ISyncScheduler>()) scheduler.RemoveAll();
        }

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
        /// Types into the login page's fields and taps its Login button.
        /// </summary>
        public void SignIn(string user = "demo@example.com", string password = "Password1!")
        {
            var login = WaitForPage<LoginPage>();
            Platform.Invoke(() =>
            {
                ((Entry)login.FindByName<SfTextInputLayout>("UsernameEntry").InputView).Text = user;
                ((Entry)login.FindByName<SfTextInputLayout>("PasswordEntry").InputView).Text = password;
            });
            Tap(login.FindByName<LoaderButton>("LoginButton"));
        }

        /// <summary>
        /// Taps a loader button as a finger would: nothing happens while its command cannot run.
        /// </summary>
        public static bool Tap(LoaderButton button) => Platform.Invoke(() =>
        {
            var inner = button.FindByName<Button>("InnerButton");
            if (!inner.IsEnabled) return false;
            ((IButtonController)inner).SendClicked();
            return true;
        });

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
