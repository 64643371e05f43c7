/*
 * Signs in to the app against a server from ApiServerProcess and checks that each flyout page
 * shows what the server itself returns. SignedIn starts the server, optionally with an edited
 * seed, and keeps it in the server field for Ask and Dispose. Ask signs in over HTTP on its own
 * and fetches the routes the app uses, so expected values come from the server rather than from
 * literals. Open navigates through the flyout's SfListView, expanding a group when needed, and
 * Card and Number turn page values and server numbers into comparable strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Resources;
using System.Text.Json.Nodes;
using FormsPlatform;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Syncfusion.ListView.XForms;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfNumericUpDown.XForms;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TabView;
using TeltaLor.HCControls;
using TeltaLor.Navigation;
using TeltaLor.Tests.Support;
using TeltaLor.Utils;
using TeltaLor.ViewModels;
using TeltaLor.ViewModels.Scheduling;
using TeltaLor.Views;
using TeltaLor.Views.Energy;
using TeltaLor.Views.Scheduling;
using TeltaLor.Views.Solar;
using TeltaLor.Views.Thermal;
using Xamarin.Forms;
using Xunit;
using Wait = TeltaLor.Tests.Support.AppSession;

namespace TeltaLor.Tests
{
    /// <summary>
    /// Each flyout page, opened through the flyout of the signed-in app, shows what the server stand-in computed.
    /// </summary>
    public class PagesTests : IDisposable
    {
        /// <summary>
        /// Set by SignedIn. The unreachable-server test clears it after stopping the process.
        /// </summary>
        private ApiServerProcess server;

        /// <summary>
        /// Null-conditional because a test may have cleared the field.
        /// </summary>
        public void Dispose() => server?.Dispose();

        [Fact]
        public void TheStandardPagesShowTheServersValues()
        {
            var session = SignedIn();
            // The expected payload, fetched from the server for the same user.
            var payload = Ask("default");
            var now = session.WaitForPage<NowPage>();
            var nowData = payload["NowPage"];
            // The demand limit appears with two decimals in the current culture, e.g. 12.5 →
            // "12.50".
            Wait.Assert(() => Ui.Texts(now).Contains(((double)nowData["DemandLimit"]).ToString("0.00")));
            // Major-load cards appear in the same order as the server's list.
            Wait.Assert(() => Ui.Descendants(now.FindByName<Layout>("MajorLoadsList")).OfType<InformationCard>().Select(c => c.Label)
                .SequenceEqual(nowData["MajorLoads"].AsArray().Select(l => (string)l["Name"])));

            var costing = Open<CostingPage>(session, "Costing");
            // Costing values use "0.00", which Number formats in the invariant culture.
            Wait.Assert(() => Card(costing, "MonthToDateUsageCard") == Number(payload["BillingPage"]["MonthToDateUsage"], "0.00"));

            var energy = Open<EnergyPage>(session, "Energy");
            var thisMonth = energy.FindByName<ThisMonthEnergyPage>("ThisMonthTab");
            // Energy cards use "N1"; the on-peak chart has one point per reading.
            Wait.Assert(() => Card(thisMonth, "OnPeakEnergyUsageCard") == Number(payload["EnergyPage"]["OnPeakEnergyUsage"], "N1"));
            Wait.Assert(() => thisMonth.FindByName<ChartSeries>("OnPeakUsageSeries").Points.Count == payload["EnergyPage"]["Readings"].AsArray().Count);
            // Last year's figures come from the historical route, and the tab at index 2 is
            // selected before its card is read.
            var lastYear = Ask("historical")["LastYearData"]["EnergyPage"];
            Platform.Invoke(() => energy.FindByName<SfTabView>("TabView").SelectedIndex = 2);
            Wait.Assert(() => Card(energy.FindByName<LastYearEnergyPage>("LastYearTab"), "OnPeakMaxDemandCard") == Number(lastYear["OnPeakMaxDemand"], "N1"));

            var thermal = Open<ThermalPage>(session, "Thermal");
            var thermalTab = thermal.FindByName<ThisMonthThermalPage>("ThisMonthTab");
            Wait.Assert(() => Card(thermalTab, "OutdoorMinFahrenheitCard") == Number(payload["ThermalPage"]["MinOutsideTemperature"], "N1"));
            // Every thermostat name from the payload appears on the thermal tab.
            Wait.Assert(() => payload["ThermalPage"]["ThermostatDatas"].AsArray().All(t => Ui.Texts(thermalTab).Contains((string)t["Name"])));

            var solar = Open<SolarPage>(session, "Solar");
            var solarTab = solar.FindByName<ThisMonthSolarPage>("ThisMonthTab");
            Wait.Assert(() => Card(solarTab, "GenerationTotalCard") == Number(payload["SolarPage"]["GenerationTotal"], "N1"));
            // One row in the upcoming-weather list for each forecast entry.
            Wait.Assert(() => solarTab.FindByName<StackLayout>("UpcomingWeatherList").Children.Count == payload["SolarPage"]["UpcomingWeather"].AsArray().Count);

            var notifications = Open<NotificationsPage>(session, "Notifications");
            var messages = payload["NotificationsPage"]["Notifications"].AsArray().Select(n => (string)n["Message"]).ToList();
            // Where keeps only the page texts that are server messages, so the messages must
            // appear on the page in the payload's order.
            Wait.Assert(() => Ui.Texts(notifications).Where(messages.Contains).SequenceEqual(messages));
            // The background sync, run off the main thread as its scheduler runs it, changes the bound list on the main thread only.
            var offMainThread = new System.Collections.Concurrent.ConcurrentQueue<bool>();
            // The handler is attached on the main thread, and each collection change records
            // whether it ran off the main thread.
            Platform.Invoke(() => ((System.Collections.Specialized.INotifyCollectionChanged)((NotificationsPageViewModel)notifications.BindingContext).Notifications)
                .CollectionChanged += (s, e) => offMainThread.Enqueue(!Platform.IsMainThread));
            // Single requires exactly one sync subscription while signed in; its Action is run
            // directly from the test thread.
            Splat.Locator.Current.GetService<TeltaLor.Sync.ISyncScheduler>().Subscriptions.Single().Action();
            // Waits for at least two collection changes, then requires that none of them came off
            // the main thread.
            Wait.Assert(() => offMainThread.Count >= 2);
            Assert.DoesNotContain(true, offMainThread);

            var control = Open<ControlPage>(session, "Control");
            // names[0] holds the thermostat names and names[1] the switch names.
            var names = new[] { "Tstats", "Switches" }.Select(k => payload["ControlPage"][k].AsArray().Select(d => (string)d["Name"]).ToList()).ToList();
            Wait.Assert(() => names[0].All(Ui.Texts(control).Contains));
            // The switches show only after tab index 1 is selected.
            Platform.Invoke(() => Ui.Descendants(control).OfType<SfTabView>().Single().SelectedIndex = 1);
            Wait.Assert(() => names[1].All(Ui.Texts(control).Contains));
        }

        [Fact]
        public void TheAdvancedPagesShowTheServersValues()
        {
            var session = SignedIn();
            // The demand routes are built from the gateway's Guid in the default payload.
            var gateway = (string)Ask("default")["GatewayGuid"];

            var scheduling = Open<SchedulingPage>(session, "Scheduling");
            // Open's one tap opened the Advanced group; the next tap closes it.
            var advanced = Platform.Invoke(() => Menu().DataSource.Groups.Single(g => g.IsExpand && Equals(g.Key, NavigationMenuItemKeys.Groups.Advanced)));
            // Tapping the expanded Advanced group collapses it while the Scheduling page stays
            // open. Open expands the group again when the demand pages are opened later.
            Assert.False(Platform.Invoke(() => { Menu().TapItem(advanced); return advanced.IsExpand; }));
            var tstats = Ask("control")["Tstats"].AsArray();
            var list = scheduling.FindByName<SfListView>("ThermostatsList");
            // The list shows the thermostat names in the server's order.
            Wait.Assert(() => Ui.Texts(list).SequenceEqual(tstats.Select(t => (string)t["Name"])));
            // Tapping the last thermostat opens its schedules page.
            Platform.Invoke(() => list.TapItem(((IEnumerable<object>)list.ItemsSource).Last()));
            var schedules = session.WaitForPage<ThermostatSchedulesPage>();
            // The schedule is fetched by that thermostat's Guid.
            var schedule = Ask($"thermostats/{tstats.Last()["Guid"]}/schedule")["TStatSchedule"];
            var normal = (ThermostatSchedulePageViewModel)schedules.FindByName<ThermostatSchedulePage>("NormalSchedule").BindingContext;
            // The title is the schedule's name, and each normal day has as many blocks as the
            // server's array for that day.
            Wait.Assert(() => schedules.Title == (string)schedule["Name"]
                && normal.Days.Select(d => d.Manager.Blocks.Count).SequenceEqual(schedule["Normal"].AsArray().Select(d => d.AsArray().Count)));

            var limits = Open<DemandLimitsPage>(session, "DemandLimits");
            // The first value of each limit row.
            var expectedLimits = Ask($"gateways/{gateway}/demandlimits")["DemandLimitPage"]["Limits"].AsArray().Select(m => (double)m[0]);
            // The even-indexed up-down controls (0, 2, 4, …) are compared with the server's limits
            // in order.
            Wait.Assert(() => Ui.Descendants(limits).OfType<SfNumericUpDown>().Where((_, i) => i % 2 == 0).Select(n => n.Value).SequenceEqual(expectedLimits));

            var priorities = Open<DemandPrioritiesPage>(session, "DemandPriorities");
            var expected = Ask($"gateways/{gateway}/demandpriorities")["DemandPrioritiesPage"]["DevicePriorities"].AsArray();
            // Pickers must hold each device's priority as a boxed int, and Entries the device
            // names compared case-insensitively, both in server order.
            Wait.Assert(() => Ui.Descendants(priorities).OfType<Picker>().Select(p => p.SelectedItem).SequenceEqual(expected.Select(d => (object)(int)d["Priority"]))
                && Ui.Descendants(priorities).OfType<Entry>().Select(e => e.Text.ToUpperInvariant()).SequenceEqual(expected.Select(d => ((string)d["Name"]).ToUpperInvariant())));
        }

        [Fact]
        public void TheNowPageShowsDashesWhenTheServerCannotBeReached()
        {
            var session = SignedIn();
            // The field is cleared before the process is stopped, so the class's Dispose does
            // nothing more.
            var gone = server;
            server = null;
            gone.Dispose();

            // The new session reuses the data directory, so it reaches NowPage without signing in.
            var next = new AppSession(gone, session.DataDirectory);
            var now = next.WaitForPage<NowPage>();
            var loader = ((NowPageViewModel)now.BindingContext).Loader;
            var cards = new[] { "DemandCard", "UsageCard", "VoltageOneCard", "VoltageTwoCard", "GenerationCurrentCard", "GenerationDayToNowCard" };
            // Shown: in the page's tree, with it and everything above it visible.
            bool Shown(Element element) => element == now || (element is VisualElement { IsVisible: true } && element.Parent != null && Shown(element.Parent));
            // Every listed card must read "--" and be shown, and the loader's error message must
            // appear in a label that is shown.
            Wait.Assert(() => cards.All(name => Card(now, name) == "--" && Shown(now.FindByName<Element>(name)))
                && loader.ShowError && Ui.Descendants(now).OfType<Label>().Any(label => label.Text == loader.Error.Message && Shown(label)));
        }

        [Fact]
        public void ASectionHeadersInfoOpensThePopupStoredForItsKey()
        {
            var now = SignedIn().WaitForPage<NowPage>();
            // The first PopupText entry: [0] is the title and [1] the text.
            var sent = Ask("default")["NowPage"]["PopupText"][0];
            var header = now.FindByName<SectionHeader>("CurrentDemandHeader");
            // A non-null card value shows that the page has its payload before the header is
            // tapped.
            Wait.Assert(() => Card(now, "VoltageOneCard") != null);

            TapInfo(header, (string)sent[0], (string)sent[1]);

            // An unknown key makes the header show the not-found title and message from the app's
            // resources.
            Platform.Invoke(() => header.PopupInfoKey = "NoSuchPopup");
            TapInfo(header, Resource("PopupNotFoundTitle"), Resource("PopupNotFoundMessage"));
        }

        [Fact]
        public void AnExpiredSubscriptionEndsOnTheNowPagesExpiredState()
        {
            var session = SignedIn("expired@example.com");
            // The expired user's payload carries the message the page must show.
            var message = (string)Ask("default", "expired@example.com")["Message"];
            var now = session.WaitForPage<NowPage>();
            // The loader holds a SubscriptionExpiredException and the page shows the server's
            // message.
            Wait.Assert(() => ((NowPageViewModel)now.BindingContext).Loader.Error is SubscriptionExpiredException && Ui.Texts(now).Contains(message));

            // Back from the background on another page, the refreshed payload still says expired.
            Open<CostingPage>(session, "Costing");
            Platform.Invoke(() => session.App.SendResume());
            // Assert.Same: resuming returns to the same NowPage instance instead of building a new
            // one.
            Assert.Same(now, session.WaitForPage<NowPage>());
        }

        [Fact]
        public void NavigationRoutesAndServerErrorsAreTracked()
        {
            // Without the popups of last month's energy or of a demand page the server fails that call (500).
            var session = SignedIn(changeSeed: seed =>
            {
                // Each key is removed from the seed before SignedIn starts the server.
                foreach (var page in new[] { "LastMonthEnergyPage", "DemandLimitPage", "DemandPrioritiesPage" }) seed["Site"]["Popups"].AsObject().Remove(page);
            });
            // The demand pages ask for the gateway that the Now page's payload stored.
            var now = session.WaitForPage<NowPage>();
            // Waits for the Now page to show its result, so the gateway is stored before the
            // demand pages are opened.
            Wait.Assert(() => ((NowPageViewModel)now.BindingContext).Loader.ShowResult);
            // Baselines, so that only events and errors added by the following steps are
            // inspected.
            var events = Analytics.Events.Count;
            var errors = Crashes.Errors.Count;

            Open<CostingPage>(session, "Costing");
            var energy = Open<EnergyPage>(session, "Energy");
            // Only Navigation events after the baseline are taken, and their routes must be
            // exactly CostingPage then EnergyPage.
            Wait.Assert(() => Analytics.Events.Skip(events).Where(e => e.Name == "Navigation").Select(e => e.Properties["route"])
                .SequenceEqual(new[] { "CostingPage", "EnergyPage" }));

            var lastMonth = energy.FindByName<LastMonthEnergyPage>("LastMonthTab");
            // The last-month tab shows the generic issue text, and an ApiException is tracked.
            Wait.Assert(() => Ui.Texts(lastMonth).Contains(Resource("IssueContactingTeltaLorServices")));
            Assert.Contains(Crashes.Errors.Skip(errors), e => e.Exception is Refit.ApiException);

            // Both demand pages go through the same check, each with its own error baseline.
            foreach (var open in new Func<Page>[] { () => Open<DemandLimitsPage>(session, "DemandLimits"), () => Open<DemandPrioritiesPage>(session, "DemandPriorities") })
            {
                errors = Crashes.Errors.Count;
                var page = open();
                Wait.Assert(() => Ui.Texts(page).Contains(Resource("IssueContactingTeltaLorServices")));
                Assert.Contains(Crashes.Errors.Skip(errors), e => e.Exception is Refit.ApiException);
            }
        }

        private AppSession SignedIn(string user = "demo@example.com", Action<JsonObject> changeSeed = null)
        {
            // Each call starts a new server and overwrites the field; changeSeed, when given,
            // edits the server's seed JSON.
            server = new ApiServerProcess(changeSeed);
            var session = new AppSession(server);
            session.SignIn(user);
            session.WaitForPage<NowPage>();
            return session;
        }

        /// <summary>
        /// Taps the header's info button and waits for a popup showing the title and text.
        /// </summary>
        private static void TapInfo(SectionHeader header, string title, string text)
        {
            // Counting the open popups first makes the wait require a new popup, so one left open
            // earlier cannot satisfy it.
            var before = Platform.Invoke(() => SfPopupLayout.OpenPopups.Count);
            // The tap is sent to the first gesture recognizer of the header's InfoButton label.
            Platform.Invoke(() => ((TapGestureRecognizer)header.FindByName<Label>("InfoButton").GestureRecognizers[0]).SendTapped(header));
            // Both the title and the text must be among the newest popup's texts; 20 and the
            // failure message are passed through to Wait.Assert.
            Wait.Assert(() => SfPopupLayout.OpenPopups.Count > before && Ui.Texts(SfPopupLayout.OpenPopups.Last()).Intersect(new[] { title, text }).Count() == 2,
                20, $"No popup showed \"{title}\".");
            // The popup is dismissed so that a later TapInfo starts from the same count.
            Platform.Invoke(() => SfPopupLayout.OpenPopups.Last().Dismiss());
        }

        /// <summary>
        /// Taps the flyout item with the key (expanding its group first, as a user must), and waits for its page.
        /// </summary>
        private static T Open<T>(AppSession session, string key) where T : Page
        {
            // Waits until the item exists and is enabled before tapping it.
            Wait.Assert(() => Menu().ItemsSource.Cast<FlyoutItemViewModel>().Any(i => i.Key == key && i.IsEnabled));
            Platform.Invoke(() =>
            {
                var menu = Menu();
                var item = menu.ItemsSource.Cast<FlyoutItemViewModel>().Single(i => i.Key == key);
                var group = menu.DataSource.Groups.Single(g => Equals(g.Key, item.Group));
                // The group is tapped only when it is collapsed, because tapping an expanded group
                // collapses it.
                if (!group.IsExpand)
                {
                    menu.TapItem(group);
                }
                menu.TapItem(item);
            });
            return session.WaitForPage<T>();
        }

        /// <summary>
        /// Single requires that the flyout content holds exactly one SfListView.
        /// </summary>
        private static SfListView Menu() => Ui.Descendants((Element)Shell.Current.FlyoutContent).OfType<SfListView>().Single();

        /// <summary>
        /// Reads the app's own resource string for the current UI culture, so expected texts match
        /// the language the app shows.
        /// </summary>
        private static string Resource(string key) => new ResourceManager("TeltaLor.Resources.AppResource", typeof(App).Assembly).GetString(key);

        /// <summary>
        /// Null when the page has no card with that name.
        /// </summary>
        private static string Card(Element page, string name) => page.FindByName<InformationCard>(name)?.Value;

        /// <summary>
        /// "N1" values use the current culture and all other formats use the invariant culture;
        /// e.g. 1234.56 with "N1" in en-US gives "1,234.6".
        /// </summary>
        private static string Number(JsonNode value, string format) => ((double)value).ToString(format, format == "N1" ? CultureInfo.CurrentCulture : CultureInfo.InvariantCulture);

        /// <summary>
        /// The server's own answer to a GET under /api/mobilev2, asked as the app asks it.
        /// </summary>
        private JsonNode Ask(string route, string user = "demo@example.com")
        {
            // The client is disposed when Ask returns.
            using var http = new HttpClient { BaseAddress = new Uri(server.Url) };
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "password", ["username"] = user, ["password"] = "Password1!",
                ["client_id"] = "YOUR_CLIENT_ID", ["client_secret"] = "YOUR_CLIENT_SECRET"
            });
            // Gets a token with the password grant for the given user, blocking on .Result.
            var token = JsonNode.Parse(http.PostAsync("/token", form).Result.Content.ReadAsStringAsync().Result)["access_token"];
            // The token is sent as a Bearer header on the GET, as the app's own requests are.
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)token);
            return JsonNode.Parse(http.GetStringAsync("/api/mobilev2/" + route).Result);
        }
    }
}
