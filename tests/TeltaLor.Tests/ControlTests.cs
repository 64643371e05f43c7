/*
 * Checks the Control page end to end: each test starts its own ApiServerProcess, OpenControl signs
 * in and taps the flyout's Control item, and the helpers then act on the Upstairs thermostat (tab
 * 0) or the Garage heater switch (tab 1) through the UI thread. Results are checked twice: on
 * screen, and on the server through Call, which gets a fresh bearer token and reads GET
 * /api/mobilev2/control. Tab changes the selected tab as a side effect, so every Named, Upstairs
 * or GarageSwitch lookup also switches the visible tab. Toast checks record
 * UserDialogs.Shown.Count first and look only at toasts shown after that count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using Acr.UserDialogs;
using FormsPlatform;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TabView;
using TeltaLor.HCControls;
using TeltaLor.Markup.Extensions;
using TeltaLor.Tests.Support;
using TeltaLor.ViewModels;
using TeltaLor.ViewModels.Entities;
using TeltaLor.Views;
using Xamarin.Forms;
using Xunit;

namespace TeltaLor.Tests
{
    /// <summary>
    /// The Control page's thermostats, demand control and switches, opened from the flyout of the
    /// signed-in app, against the server stand-in.
    /// </summary>
    public class ControlTests
    {
        /// <summary>
        /// One HttpClient is shared by every test's direct server calls.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient();

        [Fact]
        public void AppliedModeAndSetPointReachTheServer()
        {
            using var server = new ApiServerProcess();
            var page = OpenControl(server);
            // The cool set point is read before any edit so the expected value can be derived from
            // it, e.g. 75 becomes 76 after one press.
            var cool = (double)ServerUpstairs(server)["CoolTemp"];

            // The enum's integer value is passed as the segment index, so the segment order must
            // match ThermostatMode's values.
            Platform.Invoke(() => Upstairs<SfSegmentedControl>(page, "ModeSegment").Select((int)ThermostatMode.Auto));
            Press(page, "IncreaseCoolButton");
            var shown = UserDialogs.Shown.Count;
            Apply(page);

            AppSession.Assert(() => Toasts(shown).Contains(Text("UpdateSuccessful")));
            var tstat = ServerUpstairs(server);
            // After Apply, the server must show mode "Auto", the raised cool point and the
            // override flag set.
            Assert.Equal(("Auto", cool + 1, true), ((string)tstat["Mode"], (double)tstat["CoolTemp"], (bool)tstat["ScheduleIsBeingOverriden"]));
            // The label text ends with a space, the number and a degree sign, e.g. " 76°" for a
            // seeded 75.
            AppSession.Assert(() => SetPoints(page).EndsWith($" {cool + 1}°"));
        }

        [Fact]
        public void CancelOverrideReturnsTheThermostatToItsSchedule()
        {
            // The seed marks Upstairs as overridden, so the cancel button is visible from the
            // start.
            using var server = new ApiServerProcess(seed => seed["Site"]["Tstats"][0]["Overridden"] = true);
            var page = OpenControl(server);
            var cancel = Upstairs<LoaderButton>(page, "CancelOverrideButton");
            Assert.True(Platform.Invoke(() => cancel.IsVisible));

            var shown = UserDialogs.Shown.Count;
            AppSession.Tap(cancel);

            AppSession.Assert(() => Toasts(shown).Contains(Text("ThermostatOverrideCancelled")));
            Assert.False((bool)ServerUpstairs(server)["ScheduleIsBeingOverriden"]);
            // The button is looked up again on each poll in case the control rebuilt it.
            AppSession.Assert(() => !Upstairs<LoaderButton>(page, "CancelOverrideButton").IsVisible);
        }

        [Fact]
        public void DemandControlChangesOnlyWhenTheConfirmationIsAccepted()
        {
            using var server = new ApiServerProcess();
            var page = OpenControl(server);
            var demandSwitch = Named<SfSwitch>(page, "DemandControlSwitch");
            Assert.True(Platform.Invoke(() => demandSwitch.IsOn == true));

            // Accepting the "disable" question turns demand control off on the server and leaves
            // the switch off.
            Answer(demandSwitch, Text("DemandControlDisable"), Text("Yes"));
            AppSession.Assert(() => (bool)Control(server)["IsDemandControlEnabled"] == false);
            Assert.False(Platform.Invoke(() => demandSwitch.IsOn));

            // Declining the "enable" question must leave both the switch and the server off.
            Answer(demandSwitch, Text("DemandControlEnable"), Text("No"));
            Assert.False(Platform.Invoke(() => demandSwitch.IsOn));
            Assert.False((bool)Control(server)["IsDemandControlEnabled"]);
        }

        [Fact]
        public void SwitchTurnsOnAndOffOnTheServer()
        {
            using var server = new ApiServerProcess();
            var page = OpenControl(server);

            // The switch is turned on and then off. After each change the test waits for the
            // server, then Refresh reloads the page and the switch must show the same state.
            foreach (var on in new[] { true, false })
            {
                Turn(page, on);
                AppSession.Assert(() => (bool)ServerGarage(server)["State"] == on);
                Refresh(page);
                Assert.Equal(on, IsOn(page));
            }
        }

        [Fact]
        public void SwitchFailsWhenTheServerCannotBeReached()
        {
            ControlPage page;
            // The server is stopped as soon as the page is open, so the switch's request has
            // nothing to reach.
            using (var server = new ApiServerProcess()) page = OpenControl(server);

            var shown = UserDialogs.Shown.Count;
            Turn(page, true);

            AppSession.Assert(() => Toasts(shown).Contains(Text("NoInternetConnectionAvailable")));
            // After the failed request the switch must go back to off.
            AppSession.Assert(() => !IsOn(page));
        }

        // The rules the jobs rest on.

        [Fact]
        public void SetPointStepsStayWithinTheLimitsAndTheGap()
        {
            // Upstairs starts below the page's 64°F minimum, 4°F under its cool set point.
            using var server = new ApiServerProcess(seed =>
            {
                // The cool set point is 4° above the heat set point, leaving room for the gap
                // checks below.
                seed["Site"]["Tstats"][0]["HeatTemp"] = 63;
                seed["Site"]["Tstats"][0]["CoolTemp"] = 67;
            });
            var page = OpenControl(server);

            // Heat is already below the 64° minimum, so a decrease leaves it at 63.
            Assert.Equal("63° 67°", Press(page, "DecreaseHeatButton"));
            Assert.Equal("64° 67°", Press(page, "IncreaseHeatButton", 3));
            Assert.Equal("64° 67°", Press(page, "DecreaseCoolButton"));
            // Thirty presses stop at 85, the page's upper limit for the cool set point.
            Assert.Equal("64° 85°", Press(page, "IncreaseCoolButton", 30));

            // What the steps allow, the server takes.
            Apply(page);
            AppSession.Assert(() => (double)ServerUpstairs(server)["CoolTemp"] == 85);
        }

        [Fact]
        public void EditsSurviveARefreshUntilTheyMatchTheServer()
        {
            using var server = new ApiServerProcess();
            var page = OpenControl(server);
            var schedule = Named<SfSegmentedControl>(page, "ActiveScheduleSegment");
            // Two edits are made, a heat step down and schedule index 1, and both must survive a
            // Refresh that brings the server's unchanged values.
            var edited = Press(page, "DecreaseHeatButton");
            Platform.Invoke(() => schedule.Select(1));

            Refresh(page);
            Assert.Equal(edited, SetPoints(page));
            Assert.Equal(1, Platform.Invoke(() => schedule.SelectedIndex));

            // Put back by hand, the edits are dropped: a change made elsewhere then shows.
            Press(page, "IncreaseHeatButton");
            Platform.Invoke(() => schedule.Select(0));
            // This sets mode 2 with cool 80 and heat 66 straight on the server for the Upstairs
            // Guid, so the refresh shows those values instead of the ones undone by hand.
            var point = new JsonObject { ["Guid"] = ServerUpstairs(server)["Guid"].ToString(), ["Mode"] = 2, ["TempCool"] = 80, ["TempHeat"] = 66 };
            Call(server, HttpMethod.Post, "/api/mobilev2/thermostats/settings", new JsonObject { ["TstatSettings"] = new JsonArray(point) });
            Refresh(page);
            Assert.Equal("66° 80°", SetPoints(page));
        }

        [Fact]
        public void SwitchKeepsItsNewStateUntilTheServerReportsIt()
        {
            using var server = new ApiServerProcess();
            var page = OpenControl(server);
            var path = GaragePath(server);
            // Sets the switch's state on the server directly through its device path, as if it
            // changed outside the app.
            void ServerSets(bool state) => Call(server, HttpMethod.Post, path + "?state=" + state);

            Turn(page, true);
            AppSession.Assert(() => (bool)ServerGarage(server)["State"]);

            // A refresh that lands before the server has the change keeps the switch on.
            ServerSets(false);
            Refresh(page);
            Assert.True(IsOn(page));

            // Once the server reports it, the server's state counts again.
            ServerSets(true);
            Refresh(page);
            ServerSets(false);
            Refresh(page);
            Assert.False(IsOn(page));
        }

        /// <summary>
        /// Signs in and waits for NowPage. It then polls until the payload has enabled the Control
        /// flyout item before tapping it, and waits until the page has built both its thermostat
        /// control and its tab view.
        /// </summary>
        private static ControlPage OpenControl(ApiServerProcess server)
        {
            var session = new AppSession(server);
            session.SignIn();
            session.WaitForPage<NowPage>();
            var menu = Platform.Invoke(() => Ui.Descendants((Element)Shell.Current.FlyoutContent).OfType<SfListView>().Single());
            // The item is found again on each call so that the poll sees the menu's current list.
            FlyoutItemViewModel Item() => menu.ItemsSource.Cast<FlyoutItemViewModel>().Single(item => item.Key == "Control");
            AppSession.Assert(() => Item().IsEnabled);
            Platform.Invoke(() => menu.TapItem(Item()));
            var page = session.WaitForPage<ControlPage>();
            AppSession.Assert(() => Ui.Descendants(page).OfType<ThermostatControl>().Any() && Ui.Descendants(page).OfType<SfTabView>().Any());
            return page;
        }

        /// <summary>The toolbar's refresh, then waits until it has landed.</summary>
        private static void Refresh(ControlPage page)
        {
            // The old Thermostats reference is kept; the refresh counts as landed only when a new
            // collection has replaced it and the loader shows a result. Single assumes the page
            // has exactly one toolbar item.
            var viewModel = Platform.Invoke(() => (ThermostatsControlPageViewModel)Tab(page, 0).BindingContext);
            var before = Platform.Invoke(() => viewModel.Thermostats);
            Platform.Invoke(() => ((IMenuItemController)page.ToolbarItems.Single()).Activate());
            AppSession.Assert(() => viewModel.Thermostats != before && viewModel.Loader.ShowResult);
        }

        /// <summary>Selects the tab (0 thermostats, 1 relays and switches) and gives its view.</summary>
        private static View Tab(Page page, int index)
        {
            var tabs = Ui.Descendants(page).OfType<SfTabView>().Single();
            // Selecting the tab also makes it visible, so any lookup through Tab switches the
            // page's tab.
            tabs.SelectedIndex = index;
            return tabs.Items[index].Content;
        }

        private static void Apply(ControlPage page) => AppSession.Tap(Named<LoaderButton>(page, "ApplyChangesButton"));

        /// <summary>A named view of the thermostats tab.</summary>
        private static T Named<T>(ControlPage page, string name) => Platform.Invoke(() => Tab(page, 0).FindByName<T>(name));

        /// <summary>A named view of the Upstairs thermostat's control.</summary>
        private static T Upstairs<T>(Page page, string name) => Platform.Invoke(() => Ui.Descendants(Tab(page, 0)).OfType<ThermostatControl>()
            .Single(t => ((ThermostatViewModel)t.BindingContext).Name == "Upstairs").FindByName<T>(name));

        /// <summary>The heat and cool set points Upstairs shows.</summary>
        private static string SetPoints(Page page)
            => Platform.Invoke(() => Upstairs<Label>(page, "HeatTemperatureLabel").Text + " " + Upstairs<Label>(page, "CoolTemperatureLabel").Text);

        /// <summary>Presses one of Upstairs' set point buttons, and gives the set points shown then.</summary>
        private static string Press(Page page, string button, int times = 1)
        {
            // Each press runs on the UI thread by itself, and the button is found again every
            // time.
            for (var i = 0; i < times; i++) Platform.Invoke(() => ((IButtonController)Upstairs<Button>(page, button)).SendClicked());
            return SetPoints(page);
        }

        private static bool IsOn(Page page) => Platform.Invoke(() => GarageSwitch(page).IsToggled);

        /// <summary>Turns the Garage heater's switch as a finger does (the switch's renderer sets it).</summary>
        private static void Turn(Page page, bool on)
            => Platform.Invoke(() => ((IElementController)GarageSwitch(page)).SetValueFromRenderer(Xamarin.Forms.Switch.IsToggledProperty, on));

        /// <summary>
        /// Runs without its own Platform.Invoke, so callers must already be on the UI thread.
        /// Single throws unless exactly one RelayAndSwitchView is named "Garage heater".
        /// </summary>
        private static Xamarin.Forms.Switch GarageSwitch(Page page)
            => Ui.Descendants(Tab(page, 1)).OfType<RelayAndSwitchView>().Single(s => s.Name == "Garage heater").FindByName<Xamarin.Forms.Switch>("StateSwitch");

        /// <summary>Toggles the switch and answers the confirmation popup, which must ask the question.</summary>
        private static void Answer(SfSwitch demandSwitch, string question, string answer)
        {
            // Counting the open popups before the toggle lets the wait detect the new one, which
            // is then taken as the last in OpenPopups.
            var open = Platform.Invoke(() => SfPopupLayout.OpenPopups.Count);
            Platform.Invoke(() => demandSwitch.Toggle());
            AppSession.Assert(() => SfPopupLayout.OpenPopups.Count > open);
            Platform.Invoke(() =>
            {
                var popup = SfPopupLayout.OpenPopups.Last();
                // Besides checking the question, this throws unless exactly one button carries the
                // answer's text.
                Assert.Contains(question, Ui.Texts(popup));
                ((IButtonController)Ui.Descendants(popup).OfType<Button>().Single(b => b.Text == answer)).SendClicked();
            });
        }

        /// <summary>
        /// Resolves a resource key the same way the XAML does, passing no service provider.
        /// </summary>
        private static string Text(string key) => (string)new TranslateExtension { Text = key }.ProvideValue(null);

        private static string[] Toasts(int since)
            => UserDialogs.Shown.Skip(since).Where(shown => shown.Kind == "Toast").Select(shown => shown.Message).ToArray();

        // The server, asked directly.

        private static JsonNode Control(ApiServerProcess server) => Call(server, HttpMethod.Get, "/api/mobilev2/control");

        /// <summary>
        /// Single throws if the server lists no thermostat named Upstairs, or more than one.
        /// </summary>
        private static JsonNode ServerUpstairs(ApiServerProcess server) => Control(server)["Tstats"].AsArray().Single(t => (string)t["Name"] == "Upstairs");

        private static JsonNode ServerGarage(ApiServerProcess server) => Control(server)["Switches"].AsArray().Single(s => (string)s["Name"] == "Garage heater");

        /// <summary>
        /// ServerGarage is called twice, so building this path makes two GET requests.
        /// </summary>
        private static string GaragePath(ApiServerProcess server)
            => $"/api/mobilev2/devices/{ServerGarage(server)["HostDeviceGuid"]}/switches/{ServerGarage(server)["Guid"]}";

        private static JsonNode Call(ApiServerProcess server, HttpMethod method, string path, JsonNode body = null)
        {
            // Every Call signs in again with the password grant and uses the new access token for
            // its request.
            var token = JsonNode.Parse(Http.PostAsync(server.Url + "/token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "password", ["username"] = "demo@example.com", ["password"] = "Password1!",
                ["client_id"] = "YOUR_CLIENT_ID", ["client_secret"] = "YOUR_CLIENT_SECRET",
            })).Result.Content.ReadAsStringAsync().Result)["access_token"];
            var request = new HttpRequestMessage(method, server.Url + path);
            request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", (string)token);
            if (body != null) request.Content = new StringContent(body.ToJsonString(), System.Text.Encoding.UTF8, "application/json");
            var answer = JsonNode.Parse(Http.Send(request).Content.ReadAsStringAsync().Result);
            // Fails the test with the server's Message unless the answer's Success is true, so
            // Call only suits endpoints whose answer carries Success.
            Assert.True((bool)answer["Success"], (string)answer["Message"]);
            return answer;
        }
    }
}
