/*
 * Drives whole app sessions against the server run by ApiServerProcess and checks several
 * behaviours: push registration and delivery, the sync scheduler's subscriptions, payload refresh
 * and cache flushing on start, resume and sleep, cache clearing on a version change, and crash
 * reporting across restarts. Each test builds its sessions from the class's one server. Later
 * sessions reuse the first session's DataDirectory, so a restart sees what the previous run
 * stored. Helpers read shared state through ShinyHost, Locator and the static Crashes list, so
 * tests take a count before an action and inspect only entries added after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using Akavache;
using FormsPlatform;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Shiny;
using Shiny.Notifications;
using Shiny.Push;
using Splat;
using Syncfusion.XForms.PopupLayout;
using TeltaLor.Services;
using TeltaLor.Sync;
using TeltaLor.Tests.Support;
using TeltaLor.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace TeltaLor.Tests
{
    /// <summary>
    /// Push, background sync and the app's lifecycle, from the app started against the server stand-in.
    /// </summary>
    public class LifecycleTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so each test gets its own
        /// server process, which Dispose stops when the test ends.
        /// </summary>
        private readonly ApiServerProcess server = new ApiServerProcess();

        public void Dispose() => server.Dispose();

        /// <summary>
        /// Cast to the concrete PushManager because the tests set its Access and call its Deliver,
        /// and read CurrentRegistrationToken from it.
        /// </summary>
        private static PushManager Push => (PushManager)ShinyHost.Resolve<IPushManager>();

        /// <summary>
        /// Identifiers of the registered notification channels; .Result blocks until the channel
        /// task completes.
        /// </summary>
        private static string[] Channels() => ShinyHost.Resolve<INotificationManager>().GetChannels().Result.Select(c => c.Identifier).ToArray();

        /// <summary>
        /// Texts of the most recently opened popup plus its header title, both read through
        /// Platform.Invoke. With no popup open it returns an empty array, so the Contains checks
        /// fail rather than throw.
        /// </summary>
        private static string[] LastPopup() => Platform.Invoke(() => SfPopupLayout.OpenPopups.LastOrDefault()) is SfPopupLayout popup
            ? Ui.Texts(popup).Append(Platform.Invoke(() => popup.PopupView.HeaderTitle)).ToArray() : new string[0];

        /// <summary>
        /// Returns null when the error has no properties or lacks the key, so the LINQ filters can
        /// compare without guarding against either case.
        /// </summary>
        private static string Property(TrackedError error, string key)
            => error.Properties != null && error.Properties.TryGetValue(key, out var value) ? value : null;

        /// <summary>
        /// Logs out by executing the command of the only TapGestureRecognizer in the flyout
        /// content. Single fails the test if that content holds no tap target or more than one.
        /// </summary>
        private static void LogOut(AppSession session)
        {
            session.WaitForPage<NowPage>();
            var shell = (Shell)session.App.MainPage;
            Platform.Invoke(() => Ui.Descendants((Element)shell.FlyoutContent).OfType<View>()
                .SelectMany(view => view.GestureRecognizers).OfType<TapGestureRecognizer>().Single().Command.Execute(null));
            session.WaitForPage<LoginPage>();
        }

        // The push tags the server was sent, as it printed them: "Push tags <installation id>: <tags>".
        private string[] ServerPushTags() => server.Output.Where(line => line.StartsWith("Push tags ")).ToArray();

        [Fact]
        public void SignInTagsTheDeviceOnTheServerAndAddsTheGeneralChannel()
        {
            var session = new AppSession(server);
            session.SignIn();
            session.WaitForPage<NowPage>();

            // After sign-in the app has exactly one channel, "general".
            AppSession.Assert(() => Channels().SequenceEqual(new[] { "general" }));
            // The server line must carry the device's registration token as the installation id,
            // and the tags must start with the signed-in user's tag; the trailing space requires
            // further tags after it.
            AppSession.Assert(() => ServerPushTags().Any(line => line.StartsWith($"Push tags {Push.CurrentRegistrationToken}: user:demo@example.com ")));
        }

        [Fact]
        public void DeniedAccessTagsNothingAndAnExistingChannelIsKept()
        {
            var session = new AppSession(server);
            // Denied is set before the first sign-in, so this sign-in must register nothing.
            Push.Access = AccessState.Denied;
            session.SignIn();
            session.WaitForPage<NowPage>();
            // A fixed wait, because nothing is expected to happen; the two empty checks then show
            // that no tags were sent and no channel was added.
            Thread.Sleep(1000);
            Assert.Empty(ServerPushTags());
            Assert.Empty(Channels());

            LogOut(session);
            // Access is restored and an "alerts" channel is added before the second sign-in, so
            // the end of the test shows that an existing channel is kept and "general" is not
            // added.
            Push.Access = AccessState.Available;
            ShinyHost.Resolve<INotificationManager>().AddChannel(new Channel { Identifier = "alerts" }).Wait();
            session.SignIn();
            // Exactly one tag line, coming from the second sign-in only.
            AppSession.Assert(() => ServerPushTags().Length == 1);
            // Gives the channel step time to run before Channels is read directly.
            Thread.Sleep(500);
            Assert.Equal(new[] { "alerts" }, Channels());
        }

        [Fact]
        public void AForegroundPushShowsItsPopupExceptAsleepAndOpeningFromAPushShowsIt()
        {
            var session = new AppSession(server);
            session.SignIn();
            session.WaitForPage<NowPage>();

            // A notification push arriving while the app is awake shows its title and message in a
            // popup.
            Push.Deliver(new PushNotification(null, new Notification { Title = "Peak", Message = "Demand is high" })).Wait();
            AppSession.Assert(() => LastPopup().Contains("Peak") && LastPopup().Contains("Demand is high"));

            // A data-only push with a "message" key is shown with the app's name as the popup
            // title.
            Push.Deliver(new PushNotification(new Dictionary<string, string> { ["message"] = "Data only" })).Wait();
            AppSession.Assert(() => LastPopup().Contains("TeltaLor") && LastPopup().Contains("Data only"));

            // Neither a notification nor a message: the error is reported with the push's data.
            var errors = Crashes.Errors.Count;
            // This push carries only a "kind" key, so it has neither a notification nor a message.
            Push.Deliver(new PushNotification(new Dictionary<string, string> { ["kind"] = "silent" })).Wait();
            AppSession.Assert(() => Crashes.Errors.Skip(errors).Any(e => Property(e, "kind") == "silent"));

            // After SendSleep a plain push shows nothing. LastPopup may still return an earlier
            // popup, so only the new message is checked for absence.
            Platform.Invoke(() => session.App.SendSleep());
            Push.Deliver(new PushNotification(null, new Notification { Title = "Asleep", Message = "Not shown" })).Wait();
            Assert.DoesNotContain("Not shown", LastPopup());

            // opened: true delivers the push as one the user opened, and its popup shows even
            // while the app is asleep.
            Push.Deliver(new PushNotification(null, new Notification { Title = "Opened", Message = "From the push" }), opened: true).Wait();
            AppSession.Assert(() => LastPopup().Contains("Opened") && LastPopup().Contains("From the push"));

            // After SendResume, plain pushes are shown again.
            Platform.Invoke(() => session.App.SendResume());
            Push.Deliver(new PushNotification(null, new Notification { Title = "Awake", Message = "Shown again" })).Wait();
            AppSession.Assert(() => LastPopup().Contains("Awake") && LastPopup().Contains("Shown again"));
        }

        [Fact]
        public void SyncIsScheduledWhileSignedInStopsAtLogoutAndStartsOnceOnTheNextSignIn()
        {
            var session = new AppSession(server);
            var scheduler = Locator.Current.GetService<ISyncScheduler>();
            // Nothing is scheduled before sign-in.
            Assert.Empty(scheduler.Subscriptions);

            session.SignIn();
            session.WaitForPage<NowPage>();
            // Sign-in schedules exactly one subscription.
            AppSession.Assert(() => scheduler.Subscriptions.Count() == 1);

            LogOut(session);
            // Logout removes the subscription, which is checked at once without waiting.
            Assert.Empty(scheduler.Subscriptions);

            session.SignIn();
            session.WaitForPage<NowPage>();
            // Still exactly one after the second sign-in, so signing in again does not leave a
            // duplicate.
            AppSession.Assert(() => scheduler.Subscriptions.Count() == 1);
        }

        [Fact]
        public void TheSyncRefreshesThePayloadOnItsIntervalUntilRemoved()
        {
            var session = new AppSession(server);
            session.SignIn();
            session.WaitForPage<NowPage>();

            // EnergyDataService's sync as the app wires it, on a scheduler with a short interval.
            var scheduler = new SyncScheduler(TimeSpan.FromMilliseconds(700));
            // The service is given the test's own scheduler, so its timing is independent of the
            // app's scheduler.
            var energy = new EnergyDataService(syncScheduler: scheduler);
            var times = new List<DateTime>();
            // Only successful payloads are timed. The lock guards the list because the sync's
            // callbacks fill it while the test reads it.
            energy.DefaultData.Where(p => p.Success).Subscribe(_ => { lock (times) times.Add(DateTime.Now); });
            var started = DateTime.Now;
            energy.StartSync();

            // Waits for three refreshes.
            AppSession.Assert(() => { lock (times) return times.Count >= 3; });
            // The first refresh comes after one interval rather than at once: with 700 ms, it must
            // come at least 650 ms after StartSync, allowing 50 ms of timer slack.
            Assert.True(times[0] - started >= TimeSpan.FromMilliseconds(650));
            // The first and third refreshes are two intervals apart: 2 × 700 = 1400 ms, checked as
            // at least 1300 ms.
            Assert.True(times[2] - times[0] >= TimeSpan.FromMilliseconds(1300));
            // After RemoveAll, a 300 ms pause lets a refresh already in flight land. The count
            // must then stay the same over 1500 ms, which is more than two intervals.
            scheduler.RemoveAll();
            Thread.Sleep(300);
            var count = times.Count;
            Thread.Sleep(1500);
            Assert.Equal(count, times.Count);
        }

        [Fact]
        public void StartAndResumeRefreshThePayloadAndSleepFlushesTheCaches()
        {
            var first = new AppSession(server);
            first.SignIn();
            first.WaitForPage<NowPage>();
            // Sign-in stores the payload in LocalMachine under "DefaultPayload"; its creation time
            // is kept as the baseline.
            AppSession.Assert(() => BlobCache.LocalMachine.GetCreatedAt("DefaultPayload").Wait() != null);
            var fetched = BlobCache.LocalMachine.GetCreatedAt("DefaultPayload").Wait();

            // A second session on the same data directory reaches NowPage without signing in, and
            // must fetch again: the entry's creation time moves past the baseline.
            var next = new AppSession(server, first.DataDirectory);
            next.WaitForPage<NowPage>();
            AppSession.Assert(() => BlobCache.LocalMachine.GetCreatedAt("DefaultPayload").Wait() > fetched);

            var payloads = 0;
            // Counts every payload pushed to DefaultData subscribers from this point on.
            Locator.Current.GetService<IEnergyDataService>().DefaultData.Subscribe(_ => Interlocked.Increment(ref payloads));
            // Resume alone must push at least one payload.
            Platform.Invoke(() => next.App.SendResume());
            AppSession.Assert(() => payloads > 0);

            // The LocalMachine cache file is deleted first, so its reappearance with the
            // "DefaultPayload" entry shows that sleep wrote the cache to disk.
            var file = Path.Combine(next.DataDirectory, "Jalnolia.LocalMachine.json");
            File.Delete(file);
            Platform.Invoke(() => next.App.SendSleep());
            Assert.Contains("DefaultPayload", File.ReadAllText(file));
        }

        [Fact]
        public void ANewAppVersionClearsTheCaches()
        {
            // The real version and build are saved, then restored in finally, because
            // VersionTracking is shared state.
            var (version, build) = (VersionTracking.CurrentVersion, VersionTracking.CurrentBuild);
            try
            {
                var first = new AppSession(server);
                first.SignIn();
                first.WaitForPage<NowPage>();
                // Markers are written to both the UserAccount and the Secure cache.
                BlobCache.UserAccount.InsertObject("marker", 1).Wait();
                BlobCache.Secure.InsertObject("marker", 1).Wait();

                // A restart with an unchanged version keeps the markers.
                var same = new AppSession(server, first.DataDirectory);
                same.WaitForPage<NowPage>();
                Assert.Equal(1, BlobCache.UserAccount.GetObject<int>("marker").Wait());

                (VersionTracking.CurrentVersion, VersionTracking.CurrentBuild) = ("99.0.0", "99.0.0.1");
                // A restart after the version change must find neither marker.
                var updated = new AppSession(server, first.DataDirectory);
                updated.WaitForPage<NowPage>();
                Assert.DoesNotContain("marker", BlobCache.UserAccount.GetAllKeys().Wait());
                Assert.DoesNotContain("marker", BlobCache.Secure.GetAllKeys().Wait());
            }
            finally
            {
                (VersionTracking.CurrentVersion, VersionTracking.CurrentBuild) = (version, build);
            }
        }

        [Fact]
        public void TheLastRunsCrashIsReportedOnTheNextStartOnly()
        {
            var first = new AppSession(server);
            // The first run stays on LoginPage, so crash reporting does not depend on being signed
            // in.
            first.WaitForPage<LoginPage>();
            try { throw new InvalidOperationException("The meter broke"); }
            catch (Exception ex) { Crashes.RecordCrash(ex); }
            // The crash file's first line is used as the crash id and its second as the crash
            // time; Split with a count of 3 keeps the rest of the file in one piece.
            var crash = File.ReadAllText(Path.Combine(first.DataDirectory, "AppCenter.crash")).Split('\n', 3);

            var errors = Crashes.Errors.Count;
            // A restart on the same data directory must report an error whose Id property matches
            // the recorded id.
            new AppSession(server, first.DataDirectory).WaitForPage<LoginPage>();
            AppSession.Assert(() => Crashes.Errors.Skip(errors).Any(e => Property(e, "Id") == crash[0]));
            var report = Crashes.Errors.Skip(errors).Single(e => Property(e, "Id") == crash[0]);
            // The report carries a stack trace with the exception's message and this test method's
            // name, the crash time in DateTimeOffset's default string form, and a single
            // attachment containing the id.
            Assert.Contains("The meter broke", report.Properties["StackTrace"]);
            Assert.Contains(nameof(TheLastRunsCrashIsReportedOnTheNextStartOnly), report.Properties["StackTrace"]);
            Assert.Equal(DateTimeOffset.Parse(crash[1]).ToString(), report.Properties["Crash Time"]);
            Assert.Contains(crash[0], report.Attachments.Single().Text);

            errors = Crashes.Errors.Count;
            // A further restart reports no error with an Id property, so the crash is sent only
            // once.
            new AppSession(server, first.DataDirectory).WaitForPage<LoginPage>();
            Assert.DoesNotContain(Crashes.Errors.Skip(errors), e => e.Properties?.ContainsKey("Id") == true);
        }
    }
}
