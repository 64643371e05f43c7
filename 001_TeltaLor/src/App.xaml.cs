using System.Threading.Tasks;
using Akavache;
using Fusillade;
using TeltaLor.Authentication;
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
        private readonly IAuthenticationService authenticationService;

        public App() : this(null, null) {}

        public App(
            IPushNotificationService pushNotificationService = null,
            IEnergyDataService energyDataService = null,
            IAuthenticationService authenticationService = null)
        {
            InitializeComponent();
            this.Bootstrap();
            this.pushNotificationService = pushNotificationService.Locate();
            this.energyDataService = energyDataService.Locate();
            this.authenticationService = authenticationService.Locate();
        }

        protected override void OnStart()
        {
            RefreshPayload();
            this.pushNotificationService.SubscribeToForegroundNotifications();
        }

        protected override void OnSleep()
        {
            // Waiting blocks suspension until pending cache writes reach storage; otherwise they
            // could be lost if the process is killed while asleep.
            BlobCache.LocalMachine.Flush().Wait();
            BlobCache.Secure.Flush().Wait();
            this.pushNotificationService.UnsubscribeFromForegroundNotifications();
        }

        /// <summary>
        /// Resume reloads with the same arguments as start, so data is refreshed after every sleep.
        /// </summary>
        protected override void OnResume() => RefreshPayload();

        /// <summary>
        /// Only a stored session is refreshed: without one the request fails with 401, and the
        /// failed token refresh that follows would log out a user who signed in meanwhile.
        /// </summary>
        private async Task RefreshPayload()
        {
            if (await this.authenticationService.GetToken() != null)
            {
                await this.energyDataService.GetDefaultPayload(Priority.UserInitiated, false, true);
            }
        }
    }
}
