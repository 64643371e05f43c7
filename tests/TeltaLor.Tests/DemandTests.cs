/*
 * Checks the demand limits and demand priorities pages through the flyout of a signed-in app,
 * against a server seeded so that month m has limits [5+m, 20+m]: January [6, 21] and December
 * [17, 32]. The constructor signs in and waits until the Now page has loaded, because the demand
 * pages need the gateway that payload stores. Tests edit spin buttons or pickers, submit, and then
 * compare with what the server returns through this class's own HttpClient. Each server call signs
 * in using the client id and secret read from AuthenticationService by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using Acr.UserDialogs;
using FormsPlatform;
using Microsoft.AppCenter.Analytics;
using Syncfusion.ListView.XForms;
using Syncfusion.SfNumericUpDown.XForms;
using TeltaLor.Authentication;
using TeltaLor.HCControls;
using TeltaLor.Tests.Support;
using TeltaLor.ViewModels;
using TeltaLor.Views;
using Xamarin.Forms;
using Xunit;

namespace TeltaLor.Tests
{
    /// <summary>
    /// Demand limits and demand priorities, opened through the flyout of the app signed in against
    /// the server stand-in, whose seed gives each month its own limits.
    /// </summary>
    public class DemandTests : IDisposable
    {
        /// <summary>
        /// Twelve pairs of on-peak and off-peak limits, one per month, where month m gets [5+m,
        /// 20+m], so May (m=5) is [10, 25].
        /// </summary>
        private readonly ApiServerProcess server = new ApiServerProcess(seed =>
            seed["Site"]["DemandLimits"] = new JsonArray(Enumerable.Range(1, 12).Select(m => (JsonNode)new JsonArray(5 + m, 20 + m)).ToArray()));
        private readonly HttpClient http = new HttpClient();
        private readonly AppSession session;

        public DemandTests()
        {
            http.BaseAddress = new Uri(server.Url);
            session = new AppSession(server);
            session.SignIn();
            // The demand pages ask for the gateway that the Now page's payload stored.
            var now = session.WaitForPage<NowPage>();
            AppSession.Assert(() => ((NowPageViewModel)now.BindingContext).Loader.ShowResult);
        }

        public void Dispose()
        {
            http.Dispose();
            server.Dispose();
        }

        [Fact]
        public void LimitsListTheServersMonthsInOrder()
        {
            var page = OpenLimits();
            var limits = ServerLimits();

            // Expected rows pair each month's invariant abbreviation, "Jan" to "Dec", with the
            // server's on and off values, in the same order.
            var expected = limits.Select((l, i) => (new DateTime(2000, i + 1, 1).ToString("MMM", CultureInfo.InvariantCulture), l[0], l[1]));
            AppSession.Assert(() => LimitRows(page).Select(r => (r.Month, r.On.Value, r.Off.Value)).SequenceEqual(expected));
        }

        [Fact]
        public void ChangedLimitIsSubmittedWithTheLoaderAndReadBackAfterRefresh()
        {
            var page = OpenLimits();
            var button = Platform.Invoke(() => page.FindByName<LoaderButton>("SubmitLimitsButton"));
            var loaderShown = false;
            // Index 4 is May, seeded as [10, 25].
            var before = ServerLimits()[4];
            Platform.Invoke(() =>
            {
                var loader = button.FindByName<ActivityIndicator>("Loader");
                // The flag latches true if the loader is ever seen running during the submit, even
                // though it stops again afterwards.
                loader.PropertyChanged += (s, e) => loaderShown |= loader.IsRunning;
                // One step adds 0.5, so May's on-peak limit goes from 10 to 10.5, as checked
                // against the server below.
                LimitRows(page)[4].On.StepUp();
            });

            var shown = UserDialogs.Shown.Count;
            Assert.True(AppSession.Tap(button));
            AppSession.Assert(() => Toasts(shown).Contains("Demand limits updated."));
            Assert.True(loaderShown);
            Assert.Equal(new[] { before[0] + 0.5, before[1] }, ServerLimits()[4]);

            // Changed behind the app's back: the toolbar's refresh shows the server's new values.
            var changed = ServerLimits();
            // January becomes [42.5, 43] on the server. The refresh must show that value and still
            // show May's submitted 10.5.
            changed[0] = new[] { 42.5, 43 };
            Assert.True((bool)Send("/api/mobilev2/demandlimits", new JsonObject { ["GatewayGuid"] = GatewayGuid(), ["Limits"] = Json(changed) })["Success"]);
            Platform.Invoke(() => ((IMenuItemController)page.ToolbarItems.Single()).Activate());
            AppSession.Assert(() => LimitRows(page)[0].On.Value == 42.5 && LimitRows(page)[4].On.Value == before[0] + 0.5);
        }

        [Fact]
        public void ZeroLimitIsRejectedWithTheServersMessageAndDeclinedSubmitSendsNothing()
        {
            var page = OpenLimits();
            var button = Platform.Invoke(() => page.FindByName<LoaderButton>("SubmitLimitsButton"));
            var before = ServerLimits();

            // The spin button stops at the list's minimum of zero, which the server refuses.
            Platform.Invoke(() =>
            {
                // March's off-peak limit, seeded at 23, is stepped down to 0.
                var off = LimitRows(page)[2].Off;
                while (off.Value > 0) off.StepDown();
            });
            var shown = UserDialogs.Shown.Count;
            Assert.True(AppSession.Tap(button));
            // The refusal appears as a red toast with the server's message, and the server's
            // limits stay as they were.
            AppSession.Assert(() => UserDialogs.Shown.Skip(shown).Any(d => d.Kind == "Toast" && d.BackgroundColor == Color.Red
                && d.Message == "Give twelve months of positive on and off peak limits."));
            Assert.Equal(Json(before).ToJsonString(), Json(ServerLimits()).ToJsonString());

            Platform.Invoke(() => LimitRows(page)[2].Off.Value = 30);
            // The queued false answers the next confirm dialog, so the submit is declined.
            UserDialogs.ConfirmAnswers.Enqueue(false);
            shown = UserDialogs.Shown.Count;
            Assert.True(AppSession.Tap(button));
            AppSession.Assert(() => UserDialogs.Shown.Skip(shown).Any(d => d.Kind == "Confirm" && d.Answer == false));
            // The predicate never holds, so this just pumps the UI for a full second, giving any
            // stray request or toast time to appear.
            Platform.RunUntil(() => false, TimeSpan.FromSeconds(1));
            Assert.Empty(Toasts(shown));
            Assert.Equal(Json(before).ToJsonString(), Json(ServerLimits()).ToJsonString());
        }

        [Fact]
        public void ChangedPriorityIsSubmittedAndReadBackAfterRefresh()
        {
            var page = Open<DemandPrioritiesPage>("DemandPriorities");
            var devices = ServerPriorities();
            AppSession.Assert(() => Pickers(page).Select(p => (int)p.SelectedItem).SequenceEqual(devices.Select(d => (int)d["Priority"])));

            // Adding 4 mod 11 keeps the priority within 0 to 10 and always differs from the old
            // one, e.g. 8 becomes 1.
            var changed = ((int)devices[1]["Priority"] + 4) % 11;
            Platform.Invoke(() => Pickers(page)[1].SelectedItem = changed);
            var shown = UserDialogs.Shown.Count;
            // Throws unless the page holds exactly one LoaderButton.
            Assert.True(AppSession.Tap(Platform.Invoke(() => Ui.Descendants(page).OfType<LoaderButton>().Single())));
            AppSession.Assert(() => Toasts(shown).Contains("Demand priorities updated."));

            var after = ServerPriorities();
            Assert.Equal(changed, (int)after[1]["Priority"]);
            // Only the second device's priority may change; every other device keeps its old
            // value.
            Assert.Equal(devices.Where((d, i) => i != 1).Select(d => (int)d["Priority"]), after.Where((d, i) => i != 1).Select(d => (int)d["Priority"]));

            // The toolbar's refresh right after the submit shows the server's values, not the cached list.
            var shownPicker = Pickers(page)[1];
            Platform.Invoke(() => ((IMenuItemController)page.ToolbarItems.Single()).Activate());
            AppSession.Assert(() => Pickers(page)[1] != shownPicker && (int)Pickers(page)[1].SelectedItem == changed);
        }

        /// <summary>
        /// Taps the flyout item with the key, once the payload has enabled it, and waits for its page.
        /// </summary>
        private T Open<T>(string key) where T : Page
        {
            // Takes the first SfListView in the flyout, where ControlTests requires exactly one.
            var menu = Platform.Invoke(() => Ui.Descendants((Element)Shell.Current.FlyoutContent).OfType<SfListView>().First());
            // The item is captured once, and its IsEnabled is polled until the payload turns it
            // on.
            var item = Platform.Invoke(() => menu.ItemsSource.Cast<FlyoutItemViewModel>().Single(i => i.Key == key));
            AppSession.Assert(() => item.IsEnabled);
            Platform.Invoke(() => menu.TapItem(item));
            return session.WaitForPage<T>();
        }

        private DemandLimitsPage OpenLimits()
        {
            var page = Open<DemandLimitsPage>("DemandLimits");
            AppSession.Assert(() => LimitRows(page).Count == 12);
            return page;
        }

        /// <summary>
        /// A row is any Grid with exactly two SfNumericUpDown children; its first Label gives the
        /// month. Rows come in the order Descendants visits them.
        /// </summary>
        private static List<(string Month, SfNumericUpDown On, SfNumericUpDown Off)> LimitRows(Page page) => Platform.Invoke(() =>
            Ui.Descendants(page).OfType<Grid>()
                .Select(g => (Label: g.Children.OfType<Label>().FirstOrDefault(), Spins: g.Children.OfType<SfNumericUpDown>().ToArray()))
                .Where(r => r.Spins.Length == 2)
                .Select(r => (r.Label.Text, r.Spins[0], r.Spins[1]))
                .ToList());

        private static List<Picker> Pickers(Page page) => Platform.Invoke(() => Ui.Descendants(page).OfType<Picker>().ToList());

        private static string[] Toasts(int shown)
            => UserDialogs.Shown.Skip(shown).Where(d => d.Kind == "Toast").Select(d => d.Message).ToArray();

        /// <summary>
        /// Turns the limits into nested JSON arrays, used both for posting and for comparing as
        /// strings.
        /// </summary>
        private static JsonArray Json(double[][] limits)
            => new JsonArray(limits.Select(l => (JsonNode)new JsonArray(l.Select(v => (JsonNode)v).ToArray())).ToArray());

        private double[][] ServerLimits()
            => Get($"/api/mobilev2/gateways/{GatewayGuid()}/demandlimits")["DemandLimitPage"]["Limits"].AsArray()
                .Select(l => l.AsArray().Select(v => (double)v).ToArray()).ToArray();

        private JsonNode[] ServerPriorities()
            => Get($"/api/mobilev2/gateways/{GatewayGuid()}/demandpriorities")["DemandPrioritiesPage"]["DevicePriorities"].AsArray().ToArray();

        /// <summary>
        /// Each call fetches the default payload again to read the gateway Guid.
        /// </summary>
        private string GatewayGuid() => (string)Get("/api/mobilev2/default")["GatewayGuid"];

        private JsonNode Get(string path) => Call(new HttpRequestMessage(HttpMethod.Get, path));

        private JsonNode Send(string path, JsonNode body)
            => Call(new HttpRequestMessage(HttpMethod.Post, path) { Content = new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json") });

        /// <summary>
        /// Calls the server as the demo user, signed in with the app's client id and secret.
        /// </summary>
        private JsonNode Call(HttpRequestMessage request)
        {
            // GetRawConstantValue needs ClientId and ClientSecret to be private static constants
            // on AuthenticationService. If either is renamed, GetField returns null and the call
            // throws.
            string Client(string name) => (string)typeof(AuthenticationService).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "password", ["username"] = "demo@example.com", ["password"] = "Password1!",
                ["client_id"] = Client("ClientId"), ["client_secret"] = Client("ClientSecret"),
            });
            var token = JsonNode.Parse(http.PostAsync("/token", form).Result.Content.ReadAsStringAsync().Result);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", (string)token["access_token"]);
            // Non-2xx responses throw here, whereas this method does not check the answer's
            // Success field.
            return JsonNode.Parse(http.SendAsync(request).Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result);
        }
    }
}
