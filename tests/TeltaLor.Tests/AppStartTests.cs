/*
 * Drives the whole app through AppSession against an ApiServerProcess and checks what a user would
 * see at start, sign-in, login errors, logout, password recovery and in the flyout. xUnit builds a
 * new instance of the class for each test, so every test gets its own server, which Dispose stops
 * afterwards. Page lookups and property reads go through Platform.Invoke, and AppSession.Assert
 * polls a condition until it holds. Toast checks work the same way in every test: count
 * UserDialogs.Shown before the action, then wait for the count to grow and read the newest toast.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using FormsPlatform;
using TeltaLor.Tests.Support;
using TeltaLor.Views;
using Xamarin.Forms;
using Xunit;

namespace TeltaLor.Tests
{
    /// <summary>
    /// The app started as examples/Host starts it, against the server stand-in.
    /// </summary>
    public class AppStartTests : IDisposable
    {
        private readonly ApiServerProcess server = new ApiServerProcess();

        public void Dispose() => server.Dispose();

        [Fact]
        public void SignInOpensTheShellOnTheNowPageAndTheNextStartSkipsLogin()
        {
            var session = new AppSession(server);
            session.SignIn();

            session.WaitForPage<NowPage>();
            Assert.IsType<AppShell>(session.App.MainPage);
            // The route is read on the UI thread. "//NowPage" is an absolute shell route, so
            // NowPage must be the shell's root item and not a page pushed on top of it.
            Assert.Equal("//NowPage", Platform.Invoke(() => Shell.Current.CurrentState.Location.ToString()));

            // The second session reuses the first one's DataDirectory and never calls SignIn, so
            // reaching NowPage shows that the stored sign-in skipped the login page.
            var next = new AppSession(server, session.DataDirectory);
            next.WaitForPage<NowPage>();
        }

        private static int ToastCount => UserDialogs.Shown.Count;

        /// <summary>
        /// Filters on Kind "Toast" so that any confirm or other dialog recorded after the toast is
        /// not read by mistake.
        /// </summary>
        private static DialogRecord LastToast => UserDialogs.Shown.Last(record => record.Kind == "Toast");

        [Fact]
        public void LoginNeedsBothFieldsAndAWrongPasswordToasts()
        {
            var session = new AppSession(server);
            var login = session.WaitForPage<LoginPage>();
            var button = Platform.Invoke(() => login.FindByName<HCControls.LoaderButton>("LoginButton"));
            // Only the user name is filled in and the password stays empty, so the test expects
            // Tap to report false.
            Platform.Invoke(() => ((Entry)login.FindByName<Syncfusion.XForms.TextInputLayout.SfTextInputLayout>("UsernameEntry").InputView).Text = "demo@example.com");
            Assert.False(AppSession.Tap(button));

            var toasts = ToastCount;
            session.SignIn(password: "wrong");
            AppSession.Assert(() => ToastCount > toasts);
            Assert.Equal("The user name or password is incorrect.", LastToast.Message);
            // After the failed sign-in the app must still be on the login page.
            Assert.IsType<LoginPage>(Platform.Invoke(() => Platform.CurrentPage));
        }

        [Fact]
        public void LogoutFromTheFlyoutReturnsToLoginWithTheUserNameKept()
        {
            var session = new AppSession(server);
            session.SignIn();
            session.WaitForPage<NowPage>();

            Platform.Invoke(() =>
            {
                // The flyout's only TapGestureRecognizer is taken as the logout. Single throws if
                // the flyout content ever holds none or more than one.
                var logout = Ui.Descendants((Element)((Shell)session.App.MainPage).FlyoutContent)
                    .OfType<View>().SelectMany(view => view.GestureRecognizers).OfType<TapGestureRecognizer>().Single();
                logout.SendTapped(null);
            });

            var login = session.WaitForPage<LoginPage>();
            // The user name is polled because the login page may fill it in after it appears.
            AppSession.Assert(() => ((Entry)login.FindByName<Syncfusion.XForms.TextInputLayout.SfTextInputLayout>("UsernameEntry").InputView).Text == "demo@example.com");
            // Logout must remove the "Token" entry from SecureStorage.
            Assert.Null(Xamarin.Essentials.SecureStorage.GetAsync("Token").Result);
        }

        [Fact]
        public void ForgotPasswordToastsTheServersAnswer()
        {
            var session = new AppSession(server);
            var login = session.WaitForPage<LoginPage>();
            var submit = Platform.Invoke(() => login.FindByName<HCControls.LoaderButton>("SubmitChangeRequestButton"));

            // The panel rises until its top sits at the logo's height.
            var panel = Platform.Invoke(() => login.FindByName<Grid>("ForgotPasswordPopup"));
            var logo = Platform.Invoke(() => login.FindByName<StackLayout>("Logo"));
            Platform.Invoke(() => login.FindByName<TapGestureRecognizer>("ForgotPasswordButton").SendTapped(null));
            // The panel's animation ends with TranslationY equal to the logo's height, so this
            // polls until both values match.
            AppSession.Assert(() => panel.TranslationY == logo.Height);

            // The known address expects the success text. The unknown one has a null expectation,
            // which means only "not a green toast" is checked and its message is left unchecked.
            foreach (var (email, expected) in new[] { ("demo@example.com", "A password recovery email has been sent."), ("nobody@example.com", null) })
            {
                var toasts = ToastCount;
                Platform.Invoke(() => ((ViewModels.LoginPageViewModel)login.BindingContext).Email = email);
                Assert.True(AppSession.Tap(submit));
                AppSession.Assert(() => ToastCount > toasts);
                // ARGB values are compared so that the toast's colour and
                // System.Drawing.Color.Green are matched by value. The bool equality says the
                // toast is green exactly when a message is expected.
                Assert.Equal(expected != null, LastToast.BackgroundColor?.ToArgb() == System.Drawing.Color.Green.ToArgb());
                if (expected != null) Assert.Equal(expected, LastToast.Message);
            }
        }

        [Fact]
        public void FlyoutEnablesItemsFromTheSitesEquipmentAndNavigates()
        {
            // Throws if the key is missing from NavigationMenuItems or appears there twice.
            bool Enabled(AppShell shell, string key) =>
                ((ViewModels.AppShellViewModel)shell.BindingContext).NavigationMenuItems.Single(item => item.Key == key).IsEnabled;

            var session = new AppSession(server);
            session.SignIn();
            session.WaitForPage<NowPage>();
            var shell = (AppShell)session.App.MainPage;
            // With the default seed, Storage and ElectricVehicles stay disabled and Scheduling and
            // Control are enabled. This is polled because the flags follow the payload's arrival.
            AppSession.Assert(() => !Enabled(shell, "Storage") && !Enabled(shell, "ElectricVehicles") && Enabled(shell, "Scheduling") && Enabled(shell, "Control"));
            Assert.Contains("Version: " + Xamarin.Essentials.VersionTracking.CurrentVersion, Ui.Texts((Element)shell.FlyoutContent));

            Platform.Invoke(() =>
            {
                var menu = Ui.Descendants((Element)shell.FlyoutContent).OfType<Syncfusion.ListView.XForms.SfListView>().Single();
                menu.TapItem(((ViewModels.AppShellViewModel)shell.BindingContext).NavigationMenuItems.Single(item => item.Key == "Costing"));
            });
            session.WaitForPage<CostingPage>();

            // A second server seeded with no thermostats and no switches. `using var` stops it
            // when the method ends, after the first server has been used.
            using var bare = new ApiServerProcess(seed => { seed["Site"]["Tstats"] = new System.Text.Json.Nodes.JsonArray(); seed["Site"]["Switches"] = new System.Text.Json.Nodes.JsonArray(); });
            var other = new AppSession(bare);
            other.SignIn();
            other.WaitForPage<NowPage>();
            var otherShell = (AppShell)other.App.MainPage;
            // With no thermostats or switches, Scheduling and Control turn off while DemandLimits
            // stays on.
            AppSession.Assert(() => !Enabled(otherShell, "Scheduling") && !Enabled(otherShell, "Control") && Enabled(otherShell, "DemandLimits"));
        }
    }
}
