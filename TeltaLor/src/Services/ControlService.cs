/*
 * Fetches the control page from the API, keeps it in local storage for five minutes, and holds an
 * in-memory keyed cache of switch view models that callers can observe. GetControlSettings reads
 * through that storage cache and falls back to GetRemoteControlPage. On a successful fetch,
 * GetRemoteControlPage saves two popups and merges the server's switches into the cache before the
 * page is pushed to ControlPage subscribers. SetSwitchStatus updates the matching cached switch
 * and marks it dirty, so a refresh that arrives before the server reflects the change does not
 * revert it. A false LoggedIn value clears the switch cache, and the remaining commands go
 * straight to the API through ExecuteTaskWithRetry and ExecuteTaskWithInternetCheck.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using DynamicData;
using Fusillade;
using TeltaLor.Abstractions;
using TeltaLor.Authentication;
using TeltaLor.Data;
using TeltaLor.Domain.Models;
using TeltaLor.HCDebug;
using TeltaLor.Resources;
using TeltaLor.Services.Api;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Entities;
using Refit;

namespace TeltaLor.Services
{
    public class ControlService : ApiServiceBase, IControlService
    {
        private readonly IAuthenticationService authenticationService;
        private readonly IPopupDataService popupDataService;
        /// <summary>
        /// Lifetime of the stored control page (0 h, 5 min, 0 s), passed as an absolute expiry of
        /// the current time plus five minutes.
        /// </summary>
        private readonly TimeSpan controlSettingsExpiry = new TimeSpan(0, 5, 0);
        /// <summary>
        /// Switches are keyed by Id, so AddOrUpdate replaces an entry with the same Id rather than
        /// adding a second one.
        /// </summary>
        private readonly SourceCache<SwitchViewModel, Guid> switches = new SourceCache<SwitchViewModel, Guid>(@switch => @switch.Id);
        /// <summary>
        /// Each page returned by GetControlSettings is pushed here and reaches subscribers through
        /// ControlPage.
        /// </summary>
        private readonly Subject<ControlPage> controlPage = new Subject<ControlPage>();

        public ControlService(IJalnoliaApiService apiService = null, IConnectivityService connectivityService = null, IDataStore storage = null, IErrorReportingService errorReportingService = null, IPopupDataService popupDataService = null, IAuthenticationService authenticationService = null)
            : base(apiService, connectivityService, storage, errorReportingService)
        {
            this.authenticationService = authenticationService.Locate();
            this.popupDataService = popupDataService.Locate();
            // Publish shares one subscription among all observers, and Connect runs at once, so
            // pages pushed before anyone subscribes are dropped, not replayed.
            ControlPage = controlPage.AsObservable().Publish();
            ControlPage.Connect();
            this.authenticationService.LoggedIn.Subscribe(loggedIn =>
            {
                // Only the in-memory switches are emptied; the copy stored under "Switches" is
                // left as it is.
                if (!loggedIn) switches.Clear();
            });
        }

        public IConnectableObservable<ControlPage> ControlPage { get; }

        public IObservable<IChangeSet<SwitchViewModel, Guid>> SwitchesConnect() => switches.Connect();

        public async Task<ControlPage> GetControlSettings(Priority priority = Priority.UserInitiated, bool forceRefresh = false)
        {
            // When forceRefresh is true the stored page is removed first, so the next call has to
            // fetch it remotely.
            await Storage.RemoveIfForced(forceRefresh, "ControlSettings");

            // The stored page is returned while it has not expired; otherwise GetRemoteControlPage
            // runs and its result is stored with a new expiry.
            var result = await Storage
                .GetOrFetchObject("ControlSettings", () => GetRemoteControlPage(priority), DateTime.Now.Add(controlSettingsExpiry))
                .FirstOrDefaultAsync();

            // Pushed whether the page came from storage or the API, and even when it is an
            // unsuccessful page.
            controlPage.OnNext(result);
            return result;
        }

        private async Task<ControlPage> GetRemoteControlPage(Priority priority = Priority.UserInitiated)
        {
            try
            {
                var task = GetChannel(priority).GetControlSettings();
                var data = await ExecuteTaskWithInternetCheck(ExecuteTaskWithRetry(task));
                // Popups and switches are saved only for a successful page; an unsuccessful page
                // is still returned unchanged.
                if (data.Success)
                {
                    await SavePopups(data);

                    await SaveSwitches(data);
                }

                return data;
            }
            catch (Exception ex) when (ex is ApiException || ex is TimeoutException)
            {
                // Only API and timeout errors are caught; they are reported and turned into an
                // unsuccessful page with a user-facing message, and any other exception reaches
                // the caller.
                ErrorReportingService.TrackError(ex);
                return new ControlPage() { Success = false, Message = AppResource.IssueContactingTeltaLorServices };
            }
        }

        [Conditional("DEBUG")]
        private static void MockThermostats(ControlPage data)
        {
            if (DebugFlags.MockThermostats)
            {
                var mockthermos = Enumerable.Range(0, 10).Select(i => new Tstat
                {
                    Guid = Guid.NewGuid(),
                    Name = $"Tstat {i}",
                    CoolTemp = 80,
                    HeatTemp = 70,
                    CurrentTemp = 75,
                    Mode = "Cool"
                });
                data.Tstats = data.Tstats.Concat(mockthermos).ToArray();
            }
        }

        public async Task<SetDemandManagementResponse> SetDemandControl(Guid gatewayId, bool enabled, Priority priority = Priority.UserInitiated)
        {
            var task = GetChannel(priority).SetDemandControl(gatewayId, enabled);
            return await ExecuteTaskWithInternetCheck(ExecuteTaskWithRetry(task));
        }

        public async Task<ControlPage> UpdateThermostatSettings(Settings settings, Priority priority = Priority.UserInitiated)
        {
            var task = GetChannel(priority).UpdateThermostatSettings(settings);
            return await ExecuteTaskWithInternetCheck(ExecuteTaskWithRetry(task));
        }

        public async Task<ControlPage> CancelThermostatOverride(Guid deviceId, Priority priority = Priority.UserInitiated)
        {
            // Always asks the server to cancel the schedule override for the given device.
            var task = GetChannel(priority)
                .CancelThermostatOverride(new TstatOverrideCancellationRequest() { CancelScheduleOverride = true, DeviceGuid = deviceId });
            return await ExecuteTaskWithInternetCheck(ExecuteTaskWithRetry(task));
        }

        public async Task<Simple> SetSwitchStatus(Guid hostDeviceId, Guid switchId, bool enabled, Priority priority = Priority.UserInitiated)
        {
            try
            {
                var task = GetChannel(priority).SetSwitchStatus(hostDeviceId, switchId, enabled);
                var response = await ExecuteTaskWithInternetCheck(ExecuteTaskWithRetry(task));
                // A null response counts as failure, so local switch state changes only on a
                // confirmed success.
                if (response?.Success == true)
                {
                    var switchForUpdate = switches.Items.FirstOrDefault(@switch => @switch.Id == switchId);

                    //  reflect new state in UI (a switch no longer in memory has nothing to show)
                    switchForUpdate?.IsOn = enabled;

                    //  add dirty flag to prevent UI race condition where refresh happens before set switch result is returned to API. 
                    switchForUpdate?.IsDirty = true;

                    // Persists the whole switch set under "Switches", including each switch's
                    // dirty flag.
                    await SaveSwitches();
                }

               return response;
            }
            catch (Exception)
            {
                // Any exception becomes an unsuccessful result, so this method does not throw to
                // its callers.
                return new Simple() { Success = false, Message = AppResource.IssueUpdatingSwitch };
            }
        }

        private async Task SaveSwitches(ControlPage data)
        {
            if (data == null) return;

            // An empty cache, as at start-up or after logout, is seeded from storage first, so
            // dirty flags saved earlier can still win over the server's data.
            if (!switches.Items.Any()) await LoadLocallySavedSwitches();

            // Every refresh takes the server's switches; only a dirty one the server has not caught up with is kept.
            switches.AddOrUpdate(data.Switches.Select(@switch =>
            {
                // Example: the user turned switch A on, so IsOn is true and IsDirty is true. If
                // the server still reports State false, the cached A is kept as on; once the
                // server reports true, the flag is cleared and the same object stays.
                var dataSwitch = switches.Items.FirstOrDefault(s => s.Id == @switch.Guid && s.IsDirty); //  check to see if switch has been updated locally and the results are yet unknown

                if (dataSwitch != null)
                {
                    //  if the results are in, recognize that and just remove the dirty flag
                    if (@switch.State == dataSwitch.IsOn) dataSwitch.IsDirty = false;
                }

                // Switches that are new or not dirty get fresh view models; cached switches
                // missing from data.Switches are not removed by AddOrUpdate.
                return (dataSwitch != null) ? dataSwitch : @switch.ToSwitchViewModel();
            }));

            // Stores a list copy of the merged cache, so the next LoadLocallySavedSwitches can
            // restore the dirty flags.
            await Storage.InsertObject("Switches", switches.Items.ToList());
        }

        private async Task SavePopups(ControlPage data)
        {
            if (data == null) return;

            // Popup 0 is stored as the thermostat popup and popup 1 as the scheduling popup.
            var thermostatPopup = data.GetPopup(0);
            await popupDataService.Save("ThermostatsPopup", thermostatPopup);

            var schedulingPopup = data.GetPopup(1);
            await popupDataService.Save("SchedulingPopup", schedulingPopup);
        }

        private async Task LoadLocallySavedSwitches()
        {
            try
            {
                if (!switches.Items.Any())
                {
                    // A missing key raises KeyNotFoundException, which is caught below so the
                    // cache stays empty; a null or empty stored list adds nothing.
                    var result = await Storage.GetObject<IEnumerable<SwitchViewModel>>("Switches");
                    var list = result?.ToList();
                    if (list != null && list.Any()) switches.AddOrUpdate(list);
                }
            }
            catch (KeyNotFoundException ex)
            {
                return;
            }
        }

        private async Task SaveSwitches()
        {
            await Storage.InsertObject("Switches", switches.Items);
        }
    }
}
