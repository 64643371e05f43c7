/*
 * Ties the Xamarin.Forms app lifecycle to two services. On start and resume it requests the
 * default energy payload at user-initiated priority and subscribes to foreground notifications. On
 * sleep it flushes both Akavache caches and unsubscribes, so the subscription is held only while
 * the app is in the foreground.
 */
using Akavache;
using Fusillade;
using TeltaLor.Services;
using TeltaLor.Utils;
using Shiny;
using System.Reactive.Linq;
using Xamarin.Forms;

namespace TeltaLor
{
    public partial class App : Application
    {
        private readonly IEnergyDataService energyDataService;
        private readonly IPushNotificationService pushNotificationService;

        /// <summary>
        /// Chains to the other constructor with no services supplied.
        /// </summary>
        public App() : this(null, null) {}

        public App(
            IPushNotificationService pushNotificationService = null,
            IEnergyDataService energyDataService = null)
        {
            InitializeComponent();
            // Bootstrap runs after InitializeComponent and before either service is located.
            this.Bootstrap();
            this.pushNotificationService = pushNotificationService.Locate();
            this.energyDataService = energyDataService.Locate();
        }

        protected override void OnStart()
        {
            this.energyDataService.GetDefaultPayload(Priority.UserInitiated, false, true);
            this.pushNotificationService.SubscribeToForegroundNotifications();
        }

        protected override void OnSleep()
        {
            // Wait blocks the sleep handler until the local cache, then the secure cache, has
            // finished flushing.
            BlobCache.LocalMachine.Flush().Wait();
            BlobCache.Secure.Flush().Wait();
            this.pushNotificationService.UnsubscribeFromForegroundNotifications();
        }

        /// <summary>
        /// Resume reloads with the same arguments as start, so data is refreshed after every sleep,
        /// and listens for foreground notifications again, as start does.
        /// </summary>
        protected override void OnResume()
        {
            this.energyDataService.GetDefaultPayload(Priority.UserInitiated, false, true);
            this.pushNotificationService.SubscribeToForegroundNotifications();
        }
    }
}
