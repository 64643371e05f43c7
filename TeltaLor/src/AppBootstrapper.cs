/*
 * Sets up the app at start: Bootstrap creates one AppBootstrapper, registers Akavache-backed
 * stores, tracks versions, registers services as Splat constants, starts App Center, registers a
 * Shell route and the Syncfusion license, then ties the main page to login state and logs
 * navigation to analytics. RegisterServices stores the authentication, control, navigation,
 * analytics and push services in fields that later calls read, so it must run before
 * CreateAuthenticationListener and SubscribeAnalytics. Login state drives two paths: true swaps in
 * AppShell, loads control settings, asks for push access and starts data sync; false shows
 * LoginPage and clears the sync scheduler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Akavache;
using TeltaLor.Abstractions;
using TeltaLor.AppCenter;
using TeltaLor.Authentication;
using TeltaLor.Data;
using TeltaLor.Display;
using TeltaLor.Navigation;
using TeltaLor.Services;
using TeltaLor.Services.Api;
using TeltaLor.Sync;
using TeltaLor.Utils;
using TeltaLor.Views;
using TeltaLor.Views.Scheduling;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Sharpnado.Tasks;
using Sharpnado.TaskLoaderView;
using Shiny;
using Shiny.Notifications;
using Shiny.Push;
using Splat;
using Syncfusion.Licensing;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ErrorReport = Microsoft.AppCenter.Crashes.ErrorReport;

namespace TeltaLor
{
    /// <summary>
    /// Keeps the services it creates in fields so that the listeners wired up after
    /// RegisterServices can use them directly instead of resolving them from Splat.
    /// </summary>
    public class AppBootstrapper
    {
        /// <summary>
        /// Passed to SyncScheduler as TimeSpan.FromSeconds(60), a span of one minute.
        /// </summary>
        private const int SyncInterval = 60;
        private const string ApiUrl = "https://my.energyportal.example";

        /// <summary>
        /// The setting TELTALOR_API_URL points the app at another server; the const is the default.
        /// </summary>
        private static string ApiBaseUrl => Environment.GetEnvironmentVariable("TELTALOR_API_URL") ?? ApiUrl;

        private const string SyncfusionLicenseKey = "YOUR_SYNCFUSION_LICENSE_KEY";

        private IAuthenticationService authenticationService;
        private IControlService controlService;
        private INavigationService navigationService;
        private IAnalyticsService analyticsService;
        private IPushNotificationService pushNotificationService;
        private IPushManager pushManager;

        public void RegisterServices()
        {
            Locator.CurrentMutable.RegisterConstant(new AppCenterErrorReportingService(), typeof(IErrorReportingService));

            analyticsService = new AppCenterAnalyticsService();
            Locator.CurrentMutable.RegisterConstant(analyticsService, typeof(IAnalyticsService));

            // Must come before the API service is built, because that constructor receives
            // authenticationService.GetToken as a delegate and the field is null until this call;
            // ConfigureSync also subscribes to this field.
            RegisterAuthentication();

            Locator.CurrentMutable.RegisterConstant(new PlatformChecker(), typeof(IPlatformChecker));
            Locator.CurrentMutable.RegisterConstant(new AcrDialogsService(), typeof(IDialogsService));
            Locator.CurrentMutable.RegisterConstant<IDeviceDisplay>(new DeviceDisplayImpl(TaskPoolScheduler.Default));
            Locator.CurrentMutable.RegisterConstant(new PopupDataService(), typeof(IPopupDataService));
            Locator.CurrentMutable.RegisterConstant(new PopupService(), typeof(IPopupService));

            navigationService = new ShellNavigationService();
            Locator.CurrentMutable.RegisterConstant(navigationService, typeof(INavigationService));

            // The API service gets a delegate to GetToken, not a token string.
            Locator.CurrentMutable.RegisterConstant(new JalnoliaApiService(ApiBaseUrl, authenticationService.GetToken), typeof(IJalnoliaApiService));

            Locator.CurrentMutable.RegisterConstant(new ConnectivityService(), typeof(IConnectivityService));

            var syncScheduler = new SyncScheduler(TimeSpan.FromSeconds(SyncInterval));
            Locator.CurrentMutable.RegisterConstant<ISyncScheduler>(syncScheduler);

            var energyDataService = new EnergyDataService();
            Locator.CurrentMutable.RegisterConstant<IEnergyDataService>(energyDataService);

            controlService = new ControlService();
            Locator.CurrentMutable.RegisterConstant(controlService, typeof(IControlService));

            Locator.CurrentMutable.RegisterConstant(new DemandLimitsService(), typeof(IDemandLimitsService));
            Locator.CurrentMutable.RegisterConstant(new DemandPrioritiesService(), typeof(IDemandPrioritiesService));
            Locator.CurrentMutable.RegisterConstant(new ThermostatService(), typeof(IThermostatService));

            Locator.CurrentMutable.RegisterConstant(new FlyoutMenuItemsService(), typeof(IFlyoutMenuItemsService));

            // The push and notification managers come from Shiny's host, which must already be
            // built when this runs; they are registered again in Splat so other services can
            // resolve them the same way.
            pushManager = ShinyHost.Resolve<IPushManager>();
            Locator.CurrentMutable.RegisterConstant(pushManager);
            Locator.CurrentMutable.RegisterConstant<INotificationManager>(ShinyHost.Resolve<INotificationManager>());
            pushNotificationService = new PushNotificationService();
            Locator.CurrentMutable.RegisterConstant(pushNotificationService, typeof(IPushNotificationService));

            // The energy data service is the only service passed in the params array, so it is the
            // only one whose sync follows login state.
            ConfigureSync(syncScheduler, energyDataService);
        }

        private void ConfigureSync(ISyncScheduler syncScheduler, params ICanSync[] syncEnabledServices)
        {
            var loggedInSyncSubscription = authenticationService.LoggedIn.Subscribe(value =>
            {
                if (value)
                {
                    // Sync starts only when the scheduler holds no subscriptions, so a repeated
                    // true while it still holds some does not call StartSync again.
                    if (!syncScheduler.Subscriptions.Any())
                    {
                        syncEnabledServices.ForEach(service => service.StartSync());
                    }
                }
                else
                {
                    // Logging out empties the scheduler, so the next login passes the empty check
                    // above and starts sync again.
                    syncScheduler.RemoveAll();
                }
            });
        }

        private void RegisterAuthentication()
        {
            authenticationService = new AuthenticationService(ApiBaseUrl);
            Locator.CurrentMutable.RegisterConstant(authenticationService, typeof(IAuthenticationService));
        }

        public void RegisterDataStores()
        {
            // Sets the Akavache application name before BlobCache.LocalMachine and
            // BlobCache.Secure are used to back the two stores.
            Registrations.Start("Jalnolia");
            Locator.CurrentMutable.RegisterConstant(new DataStore(BlobCache.LocalMachine), typeof(IDataStore));
            Locator.CurrentMutable.RegisterConstant(new SecureDataStore(BlobCache.Secure), typeof(ISecureDataStore));
        }

        public void CreateAuthenticationListener(App app)
        {
            // The current state is applied at once so the app has a MainPage before any LoggedIn
            // value arrives; later changes are marshalled to the main thread because setting
            // MainPage is UI work.
            HandleLoggedIn(app, authenticationService.CheckLoggedIn());

            var loggedInSubscription = authenticationService.LoggedIn.Subscribe(loggedIn =>
            {
                Device.BeginInvokeOnMainThread(() => HandleLoggedIn(app, loggedIn));
            });
        }

        private void HandleLoggedIn(App app, bool loggedIn)
        {
            if (loggedIn)
            {
                app.MainPage = new AppShell();
                LoadInitialControlSettingsInBackground();
                // Access is requested without awaiting; a faulted task sends its
                // AggregateException to error reporting, and a successful one is ignored.
                RequestNotificationAccess().ContinueWith(task => Locator.Current.GetService<IErrorReportingService>().TrackError(task.Exception),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
            else
            {
                app.MainPage = new LoginPage();
            }
        }

        private void LoadInitialControlSettingsInBackground()
        {
            // Runs on the thread pool and the result is discarded, so showing the shell does not
            // wait for control settings; the request is made at Fusillade's Background priority.
            Task.Run(() => controlService.GetControlSettings(Fusillade.Priority.Background, false));
        }

        public void RegisterSyncfusion()
        {
            SyncfusionLicenseProvider.RegisterLicense(SyncfusionLicenseKey);
        }

        public void RegisterRoutes()
        {
            // Registers the schedules page under its class name so Shell navigation can reach it
            // by that route string.
            Routing.RegisterRoute(nameof(ThermostatSchedulesPage), typeof(ThermostatSchedulesPage));
        }

        public void SubscribeAnalytics()
        {
            // Each route emitted by the navigation service becomes a Navigation event with a
            // single route property; navigationService is set by RegisterServices, which must run
            // first.
            var subscription = navigationService.CurrentRoute
                .Subscribe(route => analyticsService.TrackEvent("Navigation", new Dictionary<string, string>()
                {
                    { "route", route }
                }));
        }

        public async Task RequestNotificationAccess()
        {
            var result = await pushManager.RequestAccess();
            // Any status other than Available ends here, with no tags sent and no channel created.
            if (result.Status == AccessState.Available)
            {
                // The registration token from the access result is sent as tags at UserInitiated
                // priority, and channel setup waits until that finishes.
                await pushNotificationService.AddTags(result.RegistrationToken, Fusillade.Priority.UserInitiated);

                await SetupNotificationChannels();
            }
        }

        public async Task SetupNotificationChannels()
        {
            var manager = Locator.Current.GetService<INotificationManager>();
            var channels = await manager.GetChannels();

            // Any existing channel ends setup, so repeated logins do not add the general channel a
            // second time.
            if (channels.Count > 0)
            {
                return;
            }

            await manager.AddChannel(new Channel()
            {
                Identifier = "general",
                Description = "The main notification channel for TeltaLor",
                Importance = ChannelImportance.Normal
            });
        }

        public void InitializeVersionTracking()
        {
            VersionTracking.Track();
            AkavacheHelper.ClearCachesOnNewMajorVersion();
        }

        public void InitializeAppCenter()
        {
            Microsoft.AppCenter.AppCenter.Start(
                "android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET",
                typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Crashes));

            // The crash check is started but not awaited, so Bootstrap continues while the last
            // session's report is fetched.
            var crashesHandledTask = HandleLastSessionCrashed();
        }

        /// <summary>
        /// When the last session crashed, its report is logged as a handled error whose properties
        /// carry the Id, stack trace and crash time, with the same data attached as
        /// crashReport.log.
        /// </summary>
        private async Task HandleLastSessionCrashed()
        {
            var crashedInLastSession = await Crashes.HasCrashedInLastSessionAsync();

            if (crashedInLastSession)
            {
                var crashReport = await Crashes.GetLastSessionCrashReportAsync();
                var log = BuildCrashLog(crashReport);

                Crashes.TrackError(new Exception("Crash"), new Dictionary<string, string>()
                {
                    { "Id", crashReport.Id },
                    { "StackTrace", crashReport.StackTrace },
                    { "Crash Time", crashReport.AppErrorTime.ToString() },
                }, ErrorAttachmentLog.AttachmentWithText(log.ToString(), "crashReport.log"));
            }
        }
        
        /// <summary>
        /// Builds three lines in order: the crash time, then the Id, then the stack trace; the
        /// caller turns the builder into the attachment text.
        /// </summary>
        private StringBuilder BuildCrashLog(ErrorReport crashReport)
        {
            var log = new StringBuilder();

            log.AppendLine(crashReport.AppErrorTime.ToString());
            log.AppendLine("Id: " + crashReport.Id);
            log.AppendLine("StackTrace: " + crashReport.StackTrace);

            return log;
        }
    }

    public static class AppBootstrapperExtensions
    {
        /// <summary>
        /// Order matters: data stores and version tracking run before services, and services run
        /// before the authentication listener and analytics subscription, which read fields set by
        /// RegisterServices.
        /// </summary>
        public static void Bootstrap(this App app)
        {
            InitializeTaskLoaderView();

            AppBootstrapper bootstrapper = new AppBootstrapper();
            
            bootstrapper.RegisterDataStores();
            
            bootstrapper.InitializeVersionTracking();
            
            bootstrapper.RegisterServices();
            bootstrapper.InitializeAppCenter();
            bootstrapper.RegisterRoutes();
            bootstrapper.RegisterSyncfusion();

            bootstrapper.CreateAuthenticationListener(app);

            bootstrapper.SubscribeAnalytics();
        }

        private static void InitializeTaskLoaderView()
        {
            // Makes Sharpnado's task monitoring treat cancelled tasks as faulted.
            TaskMonitorConfiguration.ConsiderCanceledAsFaulted = true;
            Initializer.Initialize(false, false);
        }
    }
}
