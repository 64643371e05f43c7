/*
 * Fetches the default and historical energy payloads from the remote API, caches them in local
 * storage with a 59-second expiry, and saves the popups they carry under fixed keys. Callers read
 * through GetDefaultPayload and GetHistoricalData, which serve the stored copy and fall back to
 * the private remote fetchers. A background sync job registered by StartSync also calls the
 * default fetcher directly. Each default fetch reports progress on FetchingDefaultData and, if it
 * succeeds, stores the gateway id and refills the notification list. It then publishes the payload
 * on DefaultData. The notification list is cleared again whenever the authentication service
 * reports a logout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DynamicData;
using Fusillade;
using TeltaLor.Abstractions;
using TeltaLor.Authentication;
using TeltaLor.Data;
using TeltaLor.Domain.Models;
using TeltaLor.HCDebug;
using TeltaLor.Navigation;
using TeltaLor.Resources;
using TeltaLor.Services.Api;
using TeltaLor.Sync;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Entities;
using Refit;
using Xamarin.Forms;
using static TeltaLor.Utils.DataStoreExtensions;
using static TeltaLor.Utils.LocatorExtensions;

namespace TeltaLor.Services
{
    public class EnergyDataService : ApiServiceBase, IEnergyDataService, ICanSync
    {
        #region Public fields

        /// <summary>
        /// Hot stream of every default payload produced by a remote fetch. Subscribers only see
        /// payloads emitted after they subscribe; nothing is replayed.
        /// </summary>
        public IConnectableObservable<DefaultPayLoad> DefaultData { get; }
        /// <summary>
        /// Emits true when a remote default fetch starts and false when it ends, including when the
        /// fetch throws.
        /// </summary>
        public IConnectableObservable<bool> FetchingDefaultData { get; }
        public IObservable<HistoricalPayLoad> HistoricalData { get; }

        #endregion

        #region Fields

        /// <summary>
        /// Resolved in the constructor; its LoggedIn stream drives the clearing of notifications on
        /// logout.
        /// </summary>
        private readonly IAuthenticationService authenticationService;
        private readonly Subject<DefaultPayLoad> defaultData = new Subject<DefaultPayLoad>();

        /// <summary>
        /// Name of the sync job; StartSync and StopSync must use the same string so the removal
        /// matches the registration.
        /// </summary>
        private readonly string defaultPayloadDownload = $"DefaultPayLoad download";
        /// <summary>
        /// Absolute cache lifetime for the stored default payload: 59 seconds, so a value fetched
        /// at time t expires at t + 59 s.
        /// </summary>
        private readonly TimeSpan energyDataExpiry = new TimeSpan(0, 0, 59);
        private readonly Subject<bool> fetchingDefaultData = new Subject<bool>();
        private readonly TimeSpan historicalDataExpiry = new TimeSpan(0, 0, 59);
        /// <summary>
        /// Backing list for Notifications(); UpdateNotifications replaces its contents and a logout
        /// empties it.
        /// </summary>
        private readonly SourceList<NotificationViewModel> notifications = new SourceList<NotificationViewModel>();

        private readonly INavigationService navigationService;

        private readonly IPopupDataService popupDataService;
        private readonly Random random = new Random();
        private readonly ISyncScheduler syncScheduler;

        #endregion

        #region Constructors

        /// <summary>
        /// Every dependency is optional and passed through Locate(), so the service can be built
        /// with no arguments; the first four go to the base class.
        /// </summary>
        public EnergyDataService(
            IJalnoliaApiService apiService = null,
            IConnectivityService connectivityService = null,
            IDataStore storage = null,
            IErrorReportingService errorReportingService = null,
            ISyncScheduler syncScheduler = null,
            IPopupDataService popupDataService = null,
            INavigationService navigationService = null,
            IAuthenticationService authenticationService = null
        ) : base(apiService, connectivityService, storage, errorReportingService)
        {
            this.authenticationService = authenticationService.Locate();
            this.navigationService = navigationService.Locate();
            this.popupDataService = popupDataService.Locate();
            this.syncScheduler = syncScheduler.Locate();

            // Publish wraps the subject so consumers get an observable without access to OnNext;
            // Connect is called at once so the stream is live before anyone subscribes.
            DefaultData = defaultData.AsObservable().Publish();
            DefaultData.Connect();

            FetchingDefaultData = fetchingDefaultData.AsObservable().Publish();
            FetchingDefaultData.Connect();

            // Only a false value acts here; a login leaves the list alone until the next
            // successful default fetch fills it.
            this.authenticationService.LoggedIn.Subscribe(loggedIn =>
            {
                if ( !loggedIn )
                {
                    notifications.Clear();
                }
            });
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Registers a background job that downloads the default payload with popup saving turned
        /// off, so scheduled refreshes update the gateway id, notifications and DefaultData but
        /// leave stored popups unchanged.
        /// </summary>
        public void StartSync()
        {
            syncScheduler.AddSync<DefaultPayLoad>(defaultPayloadDownload, () =>
            {
                // Calls the remote fetcher directly rather than GetDefaultPayload, so the job does
                // not go through the "DefaultPayload" storage key.
                var result = GetRemoteDefaultPayload(Priority.Background, true, false);

                // Blocks the job's thread until the fetch finishes; failures from the API or
                // timeouts are already turned into a failed payload inside the fetcher.
                result.Wait();
            });
        }

        public void StopSync() { syncScheduler.RemoveSync<DefaultPayLoad>(defaultPayloadDownload); }

        /// <summary>
        /// Returns the stored default payload when storage has one, otherwise fetches it remotely
        /// with the given priority and, by default, saves its popups.
        /// </summary>
        public async Task<DefaultPayLoad> GetDefaultPayload
        (
            Priority priority = Priority.UserInitiated,
            bool updatePopups = true,
            bool forceRefresh = false
        )
        {
            // With forceRefresh the key is removed first, so the next step finds nothing stored
            // and has to call the remote fetcher.
            await Storage.RemoveIfForced(forceRefresh, "DefaultPayload");

            // The fetch delegate and an expiry of now plus 59 seconds are handed to storage;
            // FirstOrDefaultAsync takes the first value the resulting observable yields and awaits
            // it.
            return await Storage.GetOrFetchObject
                (
                    "DefaultPayload",
                    () => GetRemoteDefaultPayload(priority, false, updatePopups), DateTime.Now.Add(energyDataExpiry)
                )
               .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Same cache-or-fetch pattern as GetDefaultPayload, under the "HistoricalPayload" key with
        /// its own 59-second expiry; a remote fetch here always saves the historical popups.
        /// </summary>
        public async Task<HistoricalPayLoad> GetHistoricalData
        (
            Priority priority = Priority.UserInitiated,
            bool forceRefresh = false
        )
        {
            await Storage.RemoveIfForced(forceRefresh, "HistoricalPayload");

            return await Storage.GetOrFetchObject<HistoricalPayLoad>
                (
                    "HistoricalPayload", () => GetRemoteHistoricalData(priority), DateTime.Now.Add(historicalDataExpiry)
                ).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Reads the id that HandleDataSuccess writes through SaveGatewayId after each successful
        /// default fetch.
        /// </summary>
        public async Task<Guid> GetGatewayId() => await Storage.GetObject<Guid>("GatewayId");

        /// <summary>
        /// Each call to Connect gives a new change-set stream that starts with the list's current
        /// items and then follows later clears and additions.
        /// </summary>
        public IObservable<IChangeSet<NotificationViewModel>> Notifications() =>
            notifications.Connect();

        #endregion

        #region Methods

        /// <summary>
        /// Requests historical data on the channel for the given priority. The request runs through
        /// the base retry helper and then the internet-check helper, and its popups are saved
        /// before the result is returned.
        /// </summary>
        public async Task<HistoricalPayLoad> GetRemoteHistoricalData
            (Priority priority, bool notifySubscribers = true)
        {
            try
            {
                var response = GetChannel(priority).GetHistoricalData();

                var historicalPayload = await ExecuteTaskWithInternetCheck(ExecuteTaskWithRetry(response));

                // Runs whatever the Success flag says; the null-conditional chain inside makes a
                // null payload or missing section save nothing.
                await SaveHistoricalPopups(historicalPayload);

                return historicalPayload;
            } catch( Exception ex ) when( ex is ApiException || ex is TimeoutException )
            {
                ErrorReportingService.TrackError(ex);

                return new HistoricalPayLoad
                {
                    Success = false, Message = AppResource.IssueContactingTeltaLorServices
                };
            }
        }

        /// <summary>
        /// Core default-payload fetch shared by GetDefaultPayload and the sync job; updatePopups
        /// decides whether the popups are saved.
        /// </summary>
        private async Task<DefaultPayLoad> GetRemoteDefaultPayload
        (
            Priority priority,
            bool notifyDefaultPayloadSubscribers = true,
            bool updatePopups = false
        )
        {
            try
            {
                // Raised before the request so listeners can show progress; the finally block
                // lowers it on every exit path.
                fetchingDefaultData.OnNext(true);

                var response = GetChannel(priority).GetDefaultData();

                var data = await ExecuteTaskWithInternetCheck(ExecuteTaskWithRetry(response));

                // On success, gateway id, popups and notifications are stored before the payload
                // is published, so subscribers that react to DefaultData find them already
                // updated.
                if( data != null && data.Success )
                {
                    await HandleDataSuccess(updatePopups, data);
                } else if( data != null && data.Message.Equals(AppResource.SubscriptionExpiredMessage) )
                {
                    // A failed payload whose message equals the subscription-expired resource
                    // sends the app to the NowPage route. Navigation is queued on the UI thread
                    // because this code may run on a background sync thread.
                    Device.BeginInvokeOnMainThread(async () => { await navigationService.Navigate("//NowPage"); });
                }

                // Published for failed payloads too, so subscribers must check Success; on a
                // caught exception nothing is published and only the failed payload is returned.
                defaultData.OnNext(data);

                return data;
            } catch( Exception ex ) when( ex is ApiException || ex is TimeoutException )
            {
                ErrorReportingService.TrackError(ex);

                return new DefaultPayLoad
                {
                    Success = false, Message = AppResource.IssueContactingTeltaLorServices
                };
            } finally
            {
                // Runs after the return value is computed or after an exception, so
                // FetchingDefaultData always pairs each true with a false.
                fetchingDefaultData.OnNext(false);
            }
        }

        /// <summary>
        /// Success-side effects in order: gateway id first, then optional popups, then the
        /// notification list.
        /// </summary>
        private async Task HandleDataSuccess(bool updatePopups, DefaultPayLoad data)
        {
            // A missing gateway guid is stored as Guid.Empty, so GetGatewayId returns Guid.Empty
            // rather than the previous id.
            await SaveGatewayId(data?.GatewayGuid ?? Guid.Empty);

            if( updatePopups )
            {
                await SavePopups(data);
            }

            UpdateNotifications(data);
        }

        private DefaultPayLoad DebugSubscriptionExpired(DefaultPayLoad data)
        {
            if( DebugFlags.ExpiredSubscription && !random.NextBool() )
            {
                data = new DefaultPayLoad
                {
                    Message = AppResource.SubscriptionExpiredMessage, Success = false
                };
            }

            return data;
        }

        /// <summary>
        /// Clears the list and then adds the new items, so subscribers see a removal change
        /// followed by an add change rather than a merge.
        /// </summary>
        private void UpdateNotifications(DefaultPayLoad defaultPayload)
        {
            notifications.Clear();

            var items = defaultPayload?.NotificationsPage?.Notifications?.ToNotificationViewModels();

            // Any null along the payload, page or notifications chain yields an empty list,
            // leaving notifications cleared.
            notifications.AddRange(items ?? Enumerable.Empty<NotificationViewModel>());
        }

        #region Popup

        /// <summary>
        /// Saves popups for the five pages one after another; each save is awaited before the next
        /// starts.
        /// </summary>
        private async Task SavePopups(DefaultPayLoad defaultPayload)
        {
            await SaveNowPagePopups(defaultPayload);

            await SaveCostingPopups(defaultPayload);

            await SaveEnergyPopups(defaultPayload);

            await SaveThermalPopups(defaultPayload.ThermalPage);

            await SaveSolarPopups(defaultPayload.SolarPage);
        }

        /// <summary>
        /// Maps popup indexes 0 to 5 of the solar page to six fixed storage keys; changing the
        /// server's popup order changes which key each popup lands under.
        /// </summary>
        private async Task SaveSolarPopups(SolarPage solarPage)
        {
            var solar1Popup = solarPage.GetPopup(0);
            await popupDataService.Save("SolarSolarAndCloudCoverPopup", solar1Popup);

            var solar2Popup = solarPage.GetPopup(1);
            await popupDataService.Save("SolarCurrentStatusPopup", solar2Popup);

            var solar3Popup = solarPage.GetPopup(2);
            await popupDataService.Save("SolarM2DateDistributionPopup", solar3Popup);

            var solar4Popup = solarPage.GetPopup(3);
            await popupDataService.Save("SolarTotalSolarPopup", solar4Popup);

            var solar5Popup = solarPage.GetPopup(4);
            await popupDataService.Save("SolarM2DateSolarPopup", solar5Popup);

            var solar6Popup = solarPage.GetPopup(5);
            await popupDataService.Save("SolarUpcomingWeatherPopup", solar6Popup);
        }

        /// <summary>
        /// Maps thermal page popup indexes 0 to 3 to four fixed keys.
        /// </summary>
        private async Task SaveThermalPopups(ThermalPage thermalPage)
        {
            var thermal1Popup = thermalPage.GetPopup(0);
            await popupDataService.Save("ThermalIndoorAndOutdoorTempsPopup", thermal1Popup);

            var thermal2Popup = thermalPage.GetPopup(1);
            await popupDataService.Save("ThermalM2DateOutdoorTempPopup", thermal2Popup);

            var thermal3Popup = thermalPage.GetPopup(2);
            await popupDataService.Save("ThermalM2DateHvacPopup", thermal3Popup);

            var thermal4Popup = thermalPage.GetPopup(3);
            await popupDataService.Save("ThermalM2DateIndoorTempPopup", thermal4Popup);
        }

        /// <summary>
        /// Maps energy page popup indexes 0 to 3 to four fixed keys.
        /// </summary>
        private async Task SaveEnergyPopups(DefaultPayLoad defaultPayload)
        {
            var energyPage = defaultPayload.EnergyPage;

            var energy1Popup = energyPage.GetPopup(0);
            await popupDataService.Save("EnergyDemandAndUsagePopup", energy1Popup);

            var energy2Popup = energyPage.GetPopup(1);
            await popupDataService.Save("EnergyThisMonthMonthToDateDemandPopup", energy2Popup);

            var energy3Popup = energyPage.GetPopup(2);
            await popupDataService.Save("EnergyThisMonthMonthToDateUsagePopup", energy3Popup);

            var energy4Popup = energyPage.GetPopup(3);
            await popupDataService.Save("EnergyThisMonthMonthToDateSolarPopup", energy4Popup);
        }

        /// <summary>
        /// The billing page's popups are stored under Costing keys, indexes 0 to 3.
        /// </summary>
        private async Task SaveCostingPopups(DefaultPayLoad defaultPayload)
        {
            var billingPage = defaultPayload.BillingPage;

            var costing1Popup = billingPage.GetPopup(0);
            await popupDataService.Save("CostingMonthToDatePopup", costing1Popup);

            var costing2Popup = billingPage.GetPopup(1);
            await popupDataService.Save("CostingSavingsPopup", costing2Popup);

            var costing3Popup = billingPage.GetPopup(2);
            await popupDataService.Save("CostingThisMonthsCostsPopup", costing3Popup);

            var costing4Popup = billingPage.GetPopup(3);
            await popupDataService.Save("CostingLastMonthsCostsPopup", costing4Popup);
        }

        /// <summary>
        /// Maps now page popup indexes 0 to 4 to five keys that have no page prefix.
        /// </summary>
        private async Task SaveNowPagePopups(DefaultPayLoad defaultPayload)
        {
            var nowPage = defaultPayload.NowPage;

            var now1Popup = nowPage.GetPopup(0);
            await popupDataService.Save("CurrentDemandPopup", now1Popup);

            var now2Popup = nowPage.GetPopup(1);
            await popupDataService.Save("WholeHomePopup", now2Popup);

            var now3Popup = nowPage.GetPopup(2);
            await popupDataService.Save("MajorLoadsPopup", now3Popup);

            var now4Popup = nowPage.GetPopup(3);
            await popupDataService.Save("GenerationPopup", now4Popup);

            var now5Popup = nowPage.GetPopup(4);
            await popupDataService.Save("VoltagesPopup", now5Popup);
        }

        /// <summary>
        /// Saves last-month and last-year popups for energy, thermal and solar in that order. A
        /// null section is passed down as null and skipped by the matching saver.
        /// </summary>
        private async Task SaveHistoricalPopups(HistoricalPayLoad historicalPayload)
        {
            await SaveLastMonthEnergyPopups(historicalPayload?.LastMonthData?.EnergyPage);

            await SaveLastYearEnergyPopups(historicalPayload?.LastYearData?.EnergyPage);

            await SaveLastMonthThermalPopups(historicalPayload?.LastMonthData?.ThermalPage);

            await SaveLastYearThermalPopups(historicalPayload?.LastYearData?.ThermalPage);

            await SaveLastMonthSolarPopups(historicalPayload?.LastMonthData?.SolarPage);

            await SaveLastYearSolarPopups(historicalPayload?.LastYearData?.SolarPage);
        }

        /// <summary>
        /// Reads popup indexes 0, 2, 3 and 4; index 1 is not saved under any key here.
        /// </summary>
        private async Task SaveLastMonthSolarPopups(SolarPage solarPage)
        {
            if( solarPage == null )
                return;

            var solar1LastMonthPopup = solarPage.GetPopup(0);
            await popupDataService.Save("SolarLastMonthOnOffPeakSolarPopup", solar1LastMonthPopup);

            var solar2LastMonthPopup = solarPage.GetPopup(2);
            await popupDataService.Save("SolarLastMonthDistributionPopup", solar2LastMonthPopup);

            var solar3LastMonthPopup = solarPage.GetPopup(3);
            await popupDataService.Save("SolarLastMonthTotalSolarPopup", solar3LastMonthPopup);

            var solar4LastMonthPopup = solarPage.GetPopup(4);
            await popupDataService.Save("SolarLastMonthSolarGenerationPopup", solar4LastMonthPopup);
        }

        /// <summary>
        /// Uses the same index-to-key pattern as the last-month solar saver, with LastYear keys.
        /// </summary>
        private async Task SaveLastYearSolarPopups(SolarPage solarPage)
        {
            if( solarPage == null )
                return;

            var solar1LastYearPopup = solarPage.GetPopup(0);
            await popupDataService.Save("SolarLastYearOnOffPeakSolarPopup", solar1LastYearPopup);

            var solar2LastYearPopup = solarPage.GetPopup(2);
            await popupDataService.Save("SolarLastYearDistributionPopup", solar2LastYearPopup);

            var solar3LastYearPopup = solarPage.GetPopup(3);
            await popupDataService.Save("SolarLastYearTotalSolarPopup", solar3LastYearPopup);

            var solar4LastYearPopup = solarPage.GetPopup(4);
            await popupDataService.Save("SolarLastYearSolarGenerationPopup", solar4LastYearPopup);
        }

        /// <summary>
        /// Maps the last-year thermal page's popup indexes 0 to 3 to four LastYear keys and returns
        /// early when the page is null.
        /// </summary>
        private async Task SaveLastYearThermalPopups(ThermalPage thermalPage)
        {
            if( thermalPage == null )
                return;

            var thermal1LastYearPopup = thermalPage.GetPopup(0);
            await popupDataService.Save("ThermalLastYearTempsAndHvacActivityPopup", thermal1LastYearPopup);

            var thermal2LastYearPopup = thermalPage.GetPopup(1);
            await popupDataService.Save("ThermalLastYearOutsideTempsPopup", thermal2LastYearPopup);

            var thermal3LastYearPopup = thermalPage.GetPopup(2);
            await popupDataService.Save("ThermalLastYearHvacActivityPopup", thermal3LastYearPopup);

            var thermal4LastYearPopup = thermalPage.GetPopup(3);
            await popupDataService.Save("ThermalLastYearIndoorTempsPopup", thermal4LastYearPopup);
        }

        /// <summary>
        /// Same mapping as the last-year thermal saver, with LastMonth keys.
        /// </summary>
        private async Task SaveLastMonthThermalPopups(ThermalPage thermalPage)
        {
            if( thermalPage == null )
                return;

            var thermal1LastMonthPopup = thermalPage.GetPopup(0);
            await popupDataService.Save("ThermalLastMonthTempsAndHvacActivityPopup", thermal1LastMonthPopup);

            var thermal2LastMonthPopup = thermalPage.GetPopup(1);
            await popupDataService.Save("ThermalLastMonthOutsideTempsPopup", thermal2LastMonthPopup);

            var thermal3LastMonthPopup = thermalPage.GetPopup(2);
            await popupDataService.Save("ThermalLastMonthHvacActivityPopup", thermal3LastMonthPopup);

            var thermal4LastMonthPopup = thermalPage.GetPopup(3);
            await popupDataService.Save("ThermalLastMonthIndoorTempsPopup", thermal4LastMonthPopup);
        }

        /// <summary>
        /// Maps the last-year energy page's popup indexes 0 to 3 to LastYear keys, and does nothing
        /// for a null page.
        /// </summary>
        private async Task SaveLastYearEnergyPopups(EnergyPage energyPage)
        {
            if( energyPage == null )
                return;

            var energy1LastYearPopup = energyPage.GetPopup(0);
            await popupDataService.Save("EnergyLastYearDemandAndUsagePopup", energy1LastYearPopup);

            var energy2LastYearPopup = energyPage.GetPopup(1);
            await popupDataService.Save("EnergyLastYearMaxDemandPopup", energy2LastYearPopup);

            var energy3LastYearPopup = energyPage.GetPopup(2);
            await popupDataService.Save("EnergyLastYearEnergyUsagePopup", energy3LastYearPopup);

            var energy4LastYearPopup = energyPage.GetPopup(3);
            await popupDataService.Save("EnergyLastYearEnergyGenerationPopup", energy4LastYearPopup);
        }

        /// <summary>
        /// Same mapping as the last-year energy saver, with LastMonth keys.
        /// </summary>
        private async Task SaveLastMonthEnergyPopups(EnergyPage energyPage)
        {
            if( energyPage == null )
                return;

            var energy1LastMonthPopup = energyPage.GetPopup(0);
            await popupDataService.Save("EnergyLastMonthDemandAndUsagePopup", energy1LastMonthPopup);

            var energy2LastMonthPopup = energyPage.GetPopup(1);
            await popupDataService.Save("EnergyLastMonthMaxDemandPopup", energy2LastMonthPopup);

            var energy3LastMonthPopup = energyPage.GetPopup(2);
            await popupDataService.Save("EnergyLastMonthEnergyUsagePopup", energy3LastMonthPopup);

            var energy4LastMonthPopup = energyPage.GetPopup(3);
            await popupDataService.Save("EnergyLastMonthEnergyGenerationPopup", energy4LastMonthPopup);
        }

        #endregion

        /// <summary>
        /// Reads whatever is stored under the key used by GetDefaultPayload, without fetching when
        /// it is absent.
        /// </summary>
        private async Task<DefaultPayLoad> GetCurrentDefaultPayload() =>
            await Storage.GetObject<DefaultPayLoad>("DefaultPayload");

        /// <summary>
        /// Writes under "GatewayId", the same key GetGatewayId reads, replacing any earlier value.
        /// </summary>
        private async Task SaveGatewayId(Guid id) => await Storage.InsertObject("GatewayId", id);

        #endregion
    }
}
