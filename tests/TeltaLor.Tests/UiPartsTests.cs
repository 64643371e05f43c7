/*
 * Tests three UI parts on the Forms platform, without a server. TranslateExtension must return its
 * resource in the requested case. SectionHeader's info tap must open a popup built from stored
 * text, or a not-found popup. LoaderButton must show its loader only while its command's task is
 * pending.
 */
using System.Linq;
using System.Threading.Tasks;
using Akavache;
using FormsPlatform;
using Sharpnado.TaskLoaderView;
using Splat;
using Syncfusion.XForms.PopupLayout;
using TeltaLor.Data;
using TeltaLor.HCControls;
using TeltaLor.Markup.Extensions;
using TeltaLor.Services;
using TeltaLor.Tests.Support;
using Xamarin.Forms;
using Xunit;

namespace TeltaLor.Tests
{
    public class UiPartsTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so the platform is set up before every test.
        /// </summary>
        public UiPartsTests() => Platform.Init();

        [Fact]
        public void TranslateExtensionReturnsTheResourceInTheAskedCase()
        {
            Assert.Equal("APPLY CHANGES", new TranslateExtension { Text = "ApplyChanges", Format = "upper" }.ProvideValue(null));
            Assert.Equal("apply changes", new TranslateExtension { Text = "ApplyChanges", Format = "l" }.ProvideValue(null));
            Assert.Equal("Apply changes", new TranslateExtension { Text = "ApplyChanges" }.ProvideValue(null));
            // With no Text, the extension gives null.
            Assert.Null(new TranslateExtension().ProvideValue(null));
        }

        [Fact]
        public async Task SectionHeaderInfoOpensTheStoredPopupOrTheNotFoundOne()
        {
            // An in-memory cache keeps the saved popup text out of the device folder.
            var popupDataService = new PopupDataService(new DataStore(new InMemoryBlobCache()));
            // Registered as the app registers it: a generic registration would outlive the next App's own.
            Locator.CurrentMutable.RegisterConstant(new PopupService(popupDataService), typeof(IPopupService));
            await popupDataService.Save("CurrentDemandPopup", "Current demand", "What the home draws now.");

            string[] TapInfo(string key)
            {
                // Counts the open popups first, so a popup opened by this tap can be told apart
                // from earlier ones.
                var before = Platform.Invoke(() => SfPopupLayout.OpenPopups.Count);
                Platform.Invoke(() =>
                {
                    // Each tap uses a new SectionHeader and fires the first gesture recognizer of
                    // its info label.
                    var info = new SectionHeader { PopupInfoKey = key }.FindByName<Label>("InfoButton");
                    ((TapGestureRecognizer)info.GestureRecognizers[0]).SendTapped(info);
                });
                Assert.True(Platform.RunUntil(() => SfPopupLayout.OpenPopups.Count > before, System.TimeSpan.FromSeconds(10)));
                // The newest popup is the one this tap opened.
                return Ui.Texts(Platform.Invoke(() => SfPopupLayout.OpenPopups.Last()));
            }

            var stored = TapInfo("CurrentDemandPopup");
            Assert.Contains("Current demand", stored);
            Assert.Contains("What the home draws now.", stored);

            var missing = TapInfo("NoSuchPopup");
            // An unknown key still opens a popup, one that says nothing was found.
            Assert.Contains("Information not found", missing);
        }

        [Fact]
        public void LoaderButtonShowsItsLoaderWhileTheCommandRuns()
        {
            // The command awaits this task, so it keeps running until the test completes it.
            var running = new TaskCompletionSource<bool>();
            var ran = false;
            var button = Platform.Invoke(() => new LoaderButton
            {
                Text = "Submit",
                Command = new TaskLoaderCommand(async () => { ran = true; await running.Task; })
            });
            var inner = Platform.Invoke(() => button.FindByName<Button>("InnerButton"));
            var loader = Platform.Invoke(() => button.FindByName<ActivityIndicator>("Loader"));

            Platform.Invoke(() => ((IButtonController)inner).SendClicked());
            // While the task is pending, both the indicator and the notifier show loading.
            Assert.True(Platform.RunUntil(() => loader.IsVisible && button.Notifier.ShowLoader, System.TimeSpan.FromSeconds(5)));
            Assert.True(ran);

            // Completing the task ends the command, after which the loader must hide.
            running.SetResult(true);
            Assert.True(Platform.RunUntil(() => !loader.IsVisible && !button.Notifier.ShowLoader, System.TimeSpan.FromSeconds(5)));
        }
    }
}
