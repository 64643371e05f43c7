/*
 * Drives the app end to end against a server process: it signs in, opens Scheduling from the
 * flyout, touches the normal week's schedule canvas in pixels, presses the set-point buttons and
 * uploads. The tests then check the app's view models and the server's stored schedule, which they
 * read through HTTP calls of their own. UI work runs on the main thread through Platform.Invoke,
 * and AppSession.Assert polls until a condition holds. The touch helpers take 50 pixels per tick
 * (a half hour) and 150 pixels per day row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json.Nodes;
using Acr.UserDialogs;
using FormsPlatform;
using Syncfusion.ListView.XForms;
using TeltaLor.Controls.Scheduling;
using TeltaLor.Controls.Touch;
using TeltaLor.HCControls;
using TeltaLor.Tests.Support;
using TeltaLor.ViewModels;
using TeltaLor.ViewModels.Entities;
using TeltaLor.ViewModels.Scheduling;
using TeltaLor.Views.Scheduling;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;

namespace TeltaLor.Tests
{
    /// <summary>
    /// Job 15: from the flyout's Scheduling item to a thermostat's schedules, edited and uploaded.
    /// </summary>
    public class SchedulingTests
    {
        /// <summary>
        /// Drops the seed's second thermostat. The first test shows that with a single thermostat,
        /// Scheduling opens its schedules directly instead of a list.
        /// </summary>
        static void OneThermostat(JsonObject seed) => seed["Site"]["Tstats"].AsArray().RemoveAt(1);

        // Signs in and taps the flyout's Scheduling item once the payload has enabled it.
        static AppSession OpenScheduling(ApiServerProcess server)
        {
            var session = new AppSession(server);
            session.SignIn();
            // Waiting for NowPage makes sure sign-in has finished before the flyout is touched.
            session.WaitForPage<TeltaLor.Views.NowPage>();
            TapFlyout(session, "Scheduling");
            return session;
        }

        static void TapFlyout(AppSession session, string key)
        {
            var shell = (AppShell)session.App.MainPage;
            // First throws if no menu item has this key.
            var item = Platform.Invoke(() => ((AppShellViewModel)shell.BindingContext).NavigationMenuItems.First(i => i.Key == key));
            // Polls for up to the default 20 seconds, because the item is only enabled once the
            // payload has arrived.
            AppSession.Assert(() => item.IsEnabled, message: $"{key} stayed disabled.");
            // Taps the item through the first SfListView under the flyout content, as a finger
            // would.
            Platform.Invoke(() => Ui.Descendants((Element)shell.FlyoutContent).OfType<SfListView>().First().TapItem(item));
        }

        // A GET (or a POST of the body) on the server with a token of its own, as the app's client.
        static JsonNode Call(ApiServerProcess server, string route, JsonNode body = null)
        {
            // Each call has its own client and its own password-grant token, so the app's
            // signed-in session is not involved.
            using var http = new HttpClient { BaseAddress = new Uri(server.Url) };
            var token = http.PostAsync("/token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "password", ["username"] = "demo@example.com", ["password"] = "Password1!",
                ["client_id"] = "YOUR_CLIENT_ID", ["client_secret"] = "YOUR_CLIENT_SECRET"
            })).Result.Content.ReadAsStringAsync().Result;
            // The blocking Result calls keep these helpers synchronous.
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)JsonNode.Parse(token)["access_token"]);
            // A null body means a GET; otherwise the body is POSTed as JSON. Both go under
            // /api/mobilev2.
            var answer = body == null
                ? http.GetStringAsync("/api/mobilev2" + route).Result
                : http.PostAsync("/api/mobilev2" + route, new StringContent(body.ToJsonString(), System.Text.Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
            // The answer is parsed whatever the status, so a refusal's body, such as its Message,
            // can be read.
            return JsonNode.Parse(answer);
        }

        static JsonNode ServerSchedule(ApiServerProcess server)
        {
            // Takes the first thermostat from /control, which is the only one when OneThermostat
            // has run.
            var id = (string)Call(server, "/control")["Tstats"][0]["Guid"];
            return Call(server, $"/thermostats/{id}/schedule")["TStatSchedule"];
        }

        // The schedules page once its normal week is shown.
        static (ThermostatSchedulesPage Page, ThermostatSchedulePageViewModel Normal) WaitForSchedules(AppSession session)
        {
            var page = session.WaitForPage<ThermostatSchedulesPage>();
            var normal = Platform.Invoke(() => (ThermostatSchedulePageViewModel)page.FindByName<ThermostatSchedulePage>("NormalSchedule").BindingContext);
            // Days is filled after the page appears, so this waits for all seven days. The ?. and
            // the exceptions Assert catches cover the time before that.
            AppSession.Assert(() => normal.Days?.Count == 7, message: "The normal week was not shown.");
            return (page, normal);
        }

        /// <summary>
        /// The name "Schedule" is looked up twice: first the schedule control on the page, then the
        /// canvas inside it.
        /// </summary>
        static SKCanvasView Canvas(ThermostatSchedulesPage page) => Platform.Invoke(() =>
            page.FindByName<ThermostatSchedulePage>("NormalSchedule").FindByName<ThermostatSchedule>("Schedule").FindByName<SKCanvasView>("Schedule"));

        // A finger on the normal week's schedule control, at a point in its canvas pixels (density per unit).
        static void Touch(ThermostatSchedulesPage page, TouchActionType type, double x, double y) => Platform.Invoke(() =>
        {
            // The TouchEffect is on the canvas's parent grid, so the grid receives the touch.
            var grid = (Grid)Canvas(page).Parent;
            var density = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;
            // Converts pixels to units. For example, at density 2 the pixel (910, 320) becomes the
            // point (455, 160).
            var point = new Point(x / density, y / density);
            // Fails fast if a pixel position falls outside the canvas, instead of sending a touch
            // the control would ignore.
            Assert.True(Canvas(page).Bounds.Contains(point), $"{point} is off the schedule.");
            grid.Effects.OfType<TouchEffect>().Single().OnTouchAction(grid, new TouchActionEventArgs(1, type, point, type != TouchActionType.Released));
        });

        // Taps the tab of the block starting at the tick (half hour) in the row (day).
        static ControlSettings TapBlock(ThermostatSchedulesPage page, int row, int tick)
        {
            // x is 10 pixels into the tick's slot, and y is 20 pixels into the row, in the upper
            // part where the tab is drawn. For example, row 4, tick 20 gives (1010, 620). Pressing
            // and releasing at the same point counts as a tap.
            Touch(page, TouchActionType.Pressed, tick * 50 + 10, row * 150 + 20);
            Touch(page, TouchActionType.Released, tick * 50 + 10, row * 150 + 20);
            // Exactly one ControlSettings lives under the normal schedule, and it is shown for
            // whichever block was tapped.
            var settings = Platform.Invoke(() => Ui.Descendants(page.FindByName<ThermostatSchedulePage>("NormalSchedule")).OfType<ControlSettings>().Single());
            AppSession.Assert(() => settings.IsVisible, message: "The block's set points were not shown.");
            return settings;
        }

        // Taps one of ControlSettings' buttons a number of times; returns the heat and cool labels.
        static (string Heat, string Cool) Press(ControlSettings settings, string button, int times = 1) => Platform.Invoke(() =>
        {
            // With times = 0 nothing is pressed, and the labels are only read.
            for (var i = 0; i < times; i++) ((IButtonController)settings.FindByName<Button>(button)).SendClicked();
            return (settings.FindByName<Label>("HeatTempLabel").Text, settings.FindByName<Label>("CoolTempLabel").Text);
        });

        // Taps the toolbar's Upload; returns the toast that follows.
        static DialogRecord Upload(ThermostatSchedulesPage page)
        {
            // Remembers how many dialogs had already been shown, so only toasts raised after this
            // upload are considered.
            var shown = UserDialogs.Shown.Count;
            Platform.Invoke(() => ((IMenuItemController)page.ToolbarItems.Single(t => t.Text == "Upload")).Activate());
            AppSession.Assert(() => UserDialogs.Shown.Skip(shown).Any(d => d.Kind == "Toast"), message: "No toast after the upload.");
            return UserDialogs.Shown.Skip(shown).First(d => d.Kind == "Toast");
        }

        /// <summary>
        /// With one thermostat, the schedules page opens directly and shows the server's values.
        /// With two, a list appears and the tapped thermostat's schedules open.
        /// </summary>
        [Fact]
        public void SchedulingOpensTheOnlyThermostatsSchedulesOrListsSeveral()
        {
            using (var one = new ApiServerProcess(OneThermostat))
            {
                var (page, normal) = WaitForSchedules(OpenScheduling(one));
                var served = ServerSchedule(one);
                AppSession.Assert(() => page.Title == (string)served["Name"]);
                // Checks the shell route, not only the page type.
                Assert.Equal("//ThermostatSchedulesPage", Platform.Invoke(() => Shell.Current.CurrentState.Location.ToString()));
                var block = Platform.Invoke(() => normal.Days[0].Manager.Blocks[1]);
                // Compares day 0's second block with the server's Normal[0][1] set points.
                Assert.Equal(((int)served["Normal"][0][1]["heatTemp"], (int)served["Normal"][0][1]["coolTemp"]), (block.HeatTemp, block.CoolTemp));
            }
            using (var two = new ApiServerProcess())
            {
                var session = OpenScheduling(two);
                var list = session.WaitForPage<SchedulingPage>();
                var names = Call(two, "/control")["Tstats"].AsArray().Select(t => (string)t["Name"]).ToArray();
                // Both server names must appear among the list's label texts.
                AppSession.Assert(() => Ui.Texts(list).Intersect(names).Count() == 2, message: "The thermostats were not listed.");
                Platform.Invoke(() =>
                {
                    var thermostats = list.FindByName<SfListView>("ThermostatsList");
                    // Opens the second thermostat, so the title check below cannot pass on the
                    // first one by default.
                    thermostats.TapItem(thermostats.ItemsSource.Cast<ThermostatViewModel>().Single(t => t.Name == names[1]));
                });
                var (page, _) = WaitForSchedules(session);
                AppSession.Assert(() => page.Title == names[1], message: $"{names[1]}'s schedules were not opened.");
            }
        }

        [Fact]
        public void SetPointsStayFrom60To90WithHeatAtLeast3BelowCool()
        {
            using var server = new ApiServerProcess(OneThermostat);
            var (page, normal) = WaitForSchedules(OpenScheduling(server));
            // The set points of day 0's second block as the server holds them.
            var served = ServerSchedule(server)["Normal"][0][1];
            var (heat, cool) = ((int)served["heatTemp"], (int)served["coolTemp"]);

            // Day 0's second block starts at its start hour's half-hour tick.
            var settings = TapBlock(page, 0, (int)((double)served["startHour"] * 2));
            // The tap selected exactly the block starting at that tick.
            Assert.True(Platform.Invoke(() => normal.Selected == normal.Days[0].Manager.Blocks[1]));
            // No presses, so this only shows that the labels start at the server's values.
            Assert.Equal((heat.ToString(), cool.ToString()), Press(settings, "IncreaseHeatTempButton", 0));

            // Heat rises to 3 below cool; cool then cannot come closer; both stop at 60 and 90.
            Assert.Equal(((cool - 3).ToString(), cool.ToString()), Press(settings, "IncreaseHeatTempButton", 20));
            // With heat already at cool - 3, lowering cool would close the gap, so nothing
            // changes.
            Assert.Equal(((cool - 3).ToString(), cool.ToString()), Press(settings, "DecreaseCoolTempButton"));
            // Forty presses reach 60 from any start the limits allow, and the value then stays
            // there.
            Assert.Equal(("60", cool.ToString()), Press(settings, "DecreaseHeatTempButton", 40));
            Assert.Equal(("60", "90"), Press(settings, "IncreaseCoolTempButton", 40));
            // Cool stops at heat + 3. With heat at 60, 40 presses down from 90 end at 63, not at
            // 60.
            Assert.Equal(("60", "63"), Press(settings, "DecreaseCoolTempButton", 40));

            // Close hides the set points and repaints the schedule with the block's new ones.
            var painted = Platform.Invoke(() => Canvas(page).Snapshot);
            Press(settings, "CloseButton");
            AppSession.Assert(() => !settings.IsVisible && normal.Selected == null, message: "Close left the set points shown.");
            // A repaint produces a new Snapshot object, so the reference must differ from the one
            // taken before Close.
            Assert.NotSame(painted, Platform.Invoke(() => Canvas(page).Snapshot));
            var block = Platform.Invoke(() => normal.Days[0].Manager.Blocks[1]);
            // The block itself holds the edited values, not just the labels.
            Assert.Equal((60, 63), (block.HeatTemp, block.CoolTemp));
        }

        [Fact]
        public void AChangedBlockIsUploadedAndShownOnReopening()
        {
            using var server = new ApiServerProcess(OneThermostat);
            var session = OpenScheduling(server);
            var (page, normal) = WaitForSchedules(session);
            // Row 4 of the normal week as stored before any edit.
            var before = ServerSchedule(server)["Normal"][4];
            // A start hour becomes its tick by doubling it. For example, 9.0 becomes tick 18.
            var start = (int)((double)before[1]["startHour"] * 2);

            // Drags Friday's second block's tab an hour later, then lowers its heat by one.
            Touch(page, TouchActionType.Pressed, start * 50 + 25, 4 * 150 + 25);
            // The move is 105 pixels, which is 2.1 ticks. The start snaps to whole ticks, so it
            // lands 2 ticks, one hour, later.
            Touch(page, TouchActionType.Moved, (start + 2) * 50 + 30, 4 * 150 + 25);
            Touch(page, TouchActionType.Released, (start + 2) * 50 + 30, 4 * 150 + 25);
            // The tab now sits at its new tick, so the tap goes there.
            var settings = TapBlock(page, 4, start + 2);
            Press(settings, "DecreaseHeatTempButton");
            Press(settings, "CloseButton");

            var toast = Upload(page);
            // A successful upload shows a green toast naming the thermostat.
            Assert.Equal(("The schedule of Upstairs was uploaded.", System.Drawing.Color.Green.ToArgb()), (toast.Message, toast.BackgroundColor?.ToArgb()));

            var after = ServerSchedule(server)["Normal"][4];
            // Two ticks is one hour later on the server, and the heat is one lower.
            Assert.Equal(((double)before[1]["startHour"] + 1, (int)before[1]["heatTemp"] - 1), ((double)after[1]["startHour"], (int)after[1]["heatTemp"]));
            // The previous block's end moves along with this block's start, so no gap opens
            // between them.
            Assert.Equal((double)after[1]["startHour"], (double)after[0]["endHour"]);

            // Leaving for Now and coming back makes the schedules page open again and show what
            // was uploaded.
            TapFlyout(session, "Now");
            session.WaitForPage<TeltaLor.Views.NowPage>();
            TapFlyout(session, "Scheduling");
            (page, normal) = WaitForSchedules(session);
            var block = Platform.Invoke(() => normal.Days[4].Manager.Blocks[1]);
            // The reopened block's tick and heat match what the server stored.
            Assert.Equal((start + 2, (int)after[1]["heatTemp"]), (block.Position, block.HeatTemp));
        }

        [Fact]
        public void AScheduleTheServerRefusesShowsItsMessageAsAnErrorToast()
        {
            // The installer left a vacation day whose heat is below 60, which no upload may keep.
            using var server = new ApiServerProcess(seed => { OneThermostat(seed); seed["Site"]["Schedule"]["Vacation"][1][0][3] = 58; });
            var session = OpenScheduling(server);
            var (page, _) = WaitForSchedules(session);
            var served = ServerSchedule(server);
            // Posts a copy of the served schedule straight to the upload route, to learn the
            // server's refusal message for this seed.
            var refusal = (string)Call(server, "/thermostats/schedule", served.DeepClone())["Message"];

            var toast = Upload(page);
            // The app shows the server's own message in a red toast.
            Assert.Equal((refusal, System.Drawing.Color.Red.ToArgb()), (toast.Message, toast.BackgroundColor?.ToArgb()));
            // The stored schedule is unchanged, both by the app's upload and by the direct post.
            Assert.Equal(served.ToJsonString(), ServerSchedule(server).ToJsonString());
        }
    }
}
