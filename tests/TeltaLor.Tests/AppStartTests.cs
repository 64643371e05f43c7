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
            Assert.Equal("//NowPage", Platform.Invoke(() => Shell.Current.CurrentState.Location.ToString()));

            var next = new AppSession(server, session.DataDirectory);
            next.WaitForPage<NowPage>();
        }
    }
}
