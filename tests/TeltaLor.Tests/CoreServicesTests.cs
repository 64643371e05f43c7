/*
 * Builds the services as the app's bootstrapper does and calls them directly, with no UI. For
 * every test, the constructor points TELTALOR_API_URL at that test's server and TELTALOR_DATA at a
 * new temp directory. It then starts Shiny, registers data stores and services, and takes
 * IAuthenticationService from Splat's Locator. The other services are also resolved from Locator,
 * so they see the same registrations.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using System.Threading.Tasks;
using DynamicData;
using Newtonsoft.Json;
using Shiny;
using Splat;
using TeltaLor.Authentication;
using TeltaLor.Domain.Authentication;
using TeltaLor.Navigation;
using TeltaLor.Services;
using TeltaLor.Tests.Support;
using Xamarin.Essentials;
using Xunit;

namespace TeltaLor.Tests
{
    /// <summary>
    /// The services as AppBootstrapper joins them, against the server stand-in.
    /// </summary>
    public class CoreServicesTests : IDisposable
    {
        private readonly ApiServerProcess server = new ApiServerProcess();
        private readonly IAuthenticationService authentication;

        public CoreServicesTests()
        {
            AppSession.EndEarlierSyncs();
            Environment.SetEnvironmentVariable("TELTALOR_API_URL", server.Url);
            // Each test gets a directory of its own under the system temp folder.
            Environment.SetEnvironmentVariable("TELTALOR_DATA", Directory.CreateTempSubdirectory("teltalor").FullName);
            ShinyHost.Init(new TeltaLorShinyStartup());
            var bootstrapper = new AppBootstrapper();
            bootstrapper.RegisterDataStores();
            bootstrapper.RegisterServices();
            // Resolved only after RegisterServices; resolving it earlier would not find the
            // registration.
            authentication = Locator.Current.GetService<IAuthenticationService>();
        }

        public void Dispose() => server.Dispose();

        private Task<AccessToken> SignIn(string password = "Password1!")
            => authentication.Login(new LoginRequest("demo@example.com", password, "password"));

        [Fact]
        public async Task SignInStoresAValidTokenAndAWrongPasswordFails()
        {
            // The wrong password must fail with the server's error text and must not count as
            // logged in.
            var wrong = await SignIn("wrong");
            Assert.False(wrong.Success);
            Assert.Equal("The user name or password is incorrect.", wrong.ErrorDescription);
            Assert.False(authentication.CheckLoggedIn());

            var token = await SignIn();
            Assert.True(token.Success);
            Assert.True((await authentication.GetToken()).IsValid());
            Assert.True(authentication.CheckLoggedIn());
            Assert.Equal("demo@example.com", authentication.GetUsername());
        }

        [Fact]
        public async Task PasswordResetAnswersForKnownAndUnknownUsers()
        {
            Assert.True((await authentication.ForgotPassword("demo@example.com")).Success);

            var unknown = await authentication.ForgotPassword("nobody@example.com");
            Assert.False(unknown.Success);
            Assert.False(string.IsNullOrEmpty(unknown.Message));
        }

        [Fact]
        public async Task DefaultPayloadIsCachedUntilForced()
        {
            await SignIn();
            var energy = Locator.Current.GetService<IEnergyDataService>();
            var control = Locator.Current.GetService<IControlService>();

            var first = await energy.GetDefaultPayload();
            Assert.True(first.Success);
            // Switching demand control adds a notification on the server.
            await control.SetDemandControl(first.GatewayGuid.Value, !first.ControlPage.IsDemandControlEnabled);

            var cached = await energy.GetDefaultPayload();
            // Without forceRefresh, the earlier payload's notification count comes back unchanged.
            Assert.Equal(first.NotificationsPage.Notifications.Length, cached.NotificationsPage.Notifications.Length);

            var forced = await energy.GetDefaultPayload(forceRefresh: true);
            Assert.Equal(first.NotificationsPage.Notifications.Length + 1, forced.NotificationsPage.Notifications.Length);
        }

        [Fact]
        public async Task UnauthorizedRequestRefreshesTheTokenOnceAndResends()
        {
            await SignIn();
            // The token is stored as JSON under "Token". Only its Token string is replaced, so the
            // next request is refused and must trigger a refresh.
            var stored = JsonConvert.DeserializeObject<AccessToken>(await SecureStorage.GetAsync("Token"));
            stored.Token = "revoked";
            await SecureStorage.SetAsync("Token", JsonConvert.SerializeObject(stored));

            var payload = await Locator.Current.GetService<IEnergyDataService>().GetDefaultPayload(forceRefresh: true);

            Assert.True(payload.Success);
            var refreshed = JsonConvert.DeserializeObject<AccessToken>(await SecureStorage.GetAsync("Token"));
            Assert.NotEqual("revoked", refreshed.Token);
            Assert.True(authentication.CheckLoggedIn());
        }

        [Fact]
        public async Task MenuItemsLoadedAfterAPayloadTakeItsRules()
        {
            // The payload reaches the menu service before its items are made, as the shell may make them later.
            await SignIn();
            await Locator.Current.GetService<IEnergyDataService>().GetDefaultPayload(forceRefresh: true);
            // The delay gives the payload time to reach the menu service before the items are
            // loaded.
            await Task.Delay(500);

            var menu = Locator.Current.GetService<IFlyoutMenuItemsService>();
            await menu.LoadMenuItems();
            using var bound = menu.Connect().Bind(out var items).Subscribe();
            // Polls up to 50 times at 100 ms, about 5 s, while Storage is still enabled, then
            // asserts that it turned off.
            for (var i = 0; i < 50 && items.Single(item => item.Key == "Storage").IsEnabled; i++) await Task.Delay(100);
            Assert.False(items.Single(item => item.Key == "Storage").IsEnabled);
        }

        [Fact]
        public async Task AServerThatNeverAnswersCountsAsNoInternet()
        {
            // It takes the connection and never answers.
            using var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            Environment.SetEnvironmentVariable("TELTALOR_API_URL", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
            // Only the services are registered again, so they pick up the new URL while the data
            // stores stay as they were.
            new AppBootstrapper().RegisterServices();

            var fetch = Locator.Current.GetService<IEnergyDataService>().GetDefaultPayload(forceRefresh: true);
            // Assert.Same shows that the fetch finished before the 90 s delay, so a hang fails the
            // test instead of blocking it.
            Assert.Same(fetch, await Task.WhenAny(fetch, Task.Delay(TimeSpan.FromSeconds(90))));
            Assert.Equal(Text("NoInternetConnectionAvailable"), (await fetch).Message);
        }

        /// <summary>
        /// Reads the resource straight from the app's assembly, since no UI or markup extension is
        /// running here.
        /// </summary>
        private static string Text(string key) => new ResourceManager("TeltaLor.Resources.AppResource", typeof(App).Assembly).GetString(key);
    }
}
