/*
 * Keeps an in-memory cache of thermostat view models, keyed by Id, that observers follow through
 * Connect. It is filled from control pages pushed by the control service and from GetThermostats
 * results, and it is emptied on logout. The thermostat list and per-thermostat schedules are read
 * from storage under a 59-second expiry and fall back to remote calls made through the base retry
 * and internet-check helpers. Remote failures come back as unsuccessful responses with a message
 * rather than as exceptions, except for the schedule call, which lets unexpected exception types
 * through.
 */
using DynamicData;
using Fusillade;
using TeltaLor.Abstractions;
using TeltaLor.Authentication;
using TeltaLor.Data;
using TeltaLor.Domain.Models;
using TeltaLor.Resources;
using TeltaLor.Services.Api;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Entities;
using Polly;
using Refit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace TeltaLor.Services
{
    public class ThermostatService : ApiServiceBase, IThermostatService
    {
        private readonly IAuthenticationService authenticationService;
        private readonly IControlService controlService;

        /// <summary>
        /// Keyed by Id, so when two thermostats share an Id, AddOrUpdate keeps the later one.
        /// </summary>
        private readonly SourceCache<ThermostatViewModel, Guid> thermostats =
            new SourceCache<ThermostatViewModel, Guid>(thermostat => thermostat.Id);

        /// <summary>
        /// The expiry is recomputed from the current time on every read, so each storage entry
        /// lives 59 seconds from that call.
        /// </summary>
        private readonly TimeSpan thermostatsExpiry = new TimeSpan(0, 0, 59);

        public ThermostatService(IJalnoliaApiService apiService = null,
                                 IConnectivityService connectivityService = null,
                                 IDataStore storage = null,
                                 IErrorReportingService errorReportingService = null,
                                 IControlService controlService = null,
                                 IAuthenticationService authenticationService = null)
            : base(apiService, connectivityService, storage, errorReportingService)
        {
            this.authenticationService = authenticationService.Locate();
            this.controlService = controlService.Locate();

            // Every control page replaces the cache. A null page, or one with null Tstats, yields
            // null thermostats, which UpdateThermostats ignores, so the old contents stay.
            this.controlService.ControlPage.Subscribe(controlPage =>
            {
                var thermostats = GetThermostatsFromControlPage(controlPage);
                UpdateThermostats(new ThermostatsViewModel(thermostats));
            });

            // Logging out empties the in-memory cache only; storage entries are left in place.
            this.authenticationService.LoggedIn.Subscribe(loggedIn =>
            {
                if (!loggedIn) thermostats.Clear();
            });
        }

        public IObservable<IChangeSet<ThermostatViewModel, Guid>> Connect()
            => thermostats.Connect();

        public async Task<ThermostatsViewModel> GetThermostats(Priority priority = Priority.UserInitiated,
                                                               bool forceRefresh = false)
        {
            // An in-memory list wins over storage unless forceRefresh is set.
            if (thermostats.Count > 0 && !forceRefresh) return new ThermostatsViewModel(thermostats.Items);
            await Storage.RemoveIfForced(forceRefresh, "Thermostats");

            // Do pushes the stored or fetched result into the in-memory cache before it is
            // returned. A failure result has null Thermostats, so it leaves memory unchanged.
            return await Storage.GetOrFetchObject("Thermostats", () => GetRemoteThermostats(priority),
                                         DateTime.Now.Add(thermostatsExpiry))
                                .Do(UpdateThermostats)
                                .GetAwaiter();
        }

        public async Task<ThermostatScheduleResponse> GetThermostatSchedule(Guid thermostatId,
                                                                            Priority priority = Priority.UserInitiated,
                                                                            bool forceRefresh = false)
        {
            // forceRefresh evicts the per-thermostat schedule key read below.
            await Storage.RemoveIfForced(forceRefresh, $"ThermostatSchedule_{thermostatId}");

            // FirstOrDefaultAsync takes the first value the storage observable emits, or null if
            // it completes without one.
            return await Storage.GetOrFetchObject($"ThermostatSchedule_{thermostatId}",
                                         () => GetRemoteThermostatSchedule(thermostatId, priority),
                                         DateTimeOffset.Now.Add(thermostatsExpiry))
                                .FirstOrDefaultAsync()
                                .GetAwaiter();
        }

        public async Task<Simple> SetThermostatSchedule(TstatSchedule schedule, Priority priority = Priority.UserInitiated)
        {
            // Offline, this returns null with no toast, unlike the base helper, which would return
            // a failed Simple carrying a message.
            if (!await IsConnected()) return null;
            var response = ExecuteTaskWithRetry(GetChannel(priority).SetThermostatSchedule(schedule));
            return await ExecuteTaskWithInternetCheck(response);
        }

        /// <summary>
        /// The first thermostat already held in memory, or null before any has loaded.
        /// </summary>
        public ThermostatViewModel CurrentThermostat => thermostats.Items.FirstOrDefault();

        /// <summary>
        /// Uses the default arguments, so a non-empty in-memory cache is returned without touching
        /// storage. The result is null when Thermostats is null or empty.
        /// </summary>
        public async Task<ThermostatViewModel> GetThermostatAsync() => (await GetThermostats()).Thermostats?.FirstOrDefault();

        /// <summary>
        /// Only the schedule entry is evicted; the shared "Thermostats" list entry is left alone.
        /// </summary>
        public async Task InvalidateCachedValue(Guid thermostatId)
            => await Storage.Remove($"ThermostatSchedule_{thermostatId}");

        private void UpdateThermostats(ThermostatsViewModel thermostatsViewModel)
        {
            if (thermostatsViewModel?.Thermostats == null) return;
            // Clearing before adding makes this a full replacement: thermostats missing from the
            // new list are removed, not kept.
            thermostats.Clear();
            thermostats.AddOrUpdate(thermostatsViewModel.Thermostats);
        }

        private async Task<ThermostatsViewModel> GetRemoteThermostats(Priority priority)
        {
            try
            {
                var response = ExecuteTaskWithRetry(GetChannel(priority).GetControlSettings());
                var controlPage = await ExecuteTaskWithInternetCheck(response);

                // The status fields come from the control page through CopySimple, and Thermostats
                // is then filled from the same page's Tstats.
                var thermostatsViewModel = controlPage.CopySimple<ThermostatsViewModel>();
                var thermostats = GetThermostatsFromControlPage(controlPage);
                thermostatsViewModel.Thermostats = thermostats;
                return thermostatsViewModel;
            }
            catch (Exception ex)
            {
                ErrorReportingService.TrackError(ex);
                return new ThermostatsViewModel
                {
                    Success = false,
                    Message = AppResource.IssueContactingTeltaLorServices
                };
            }
        }

        private IEnumerable<ThermostatViewModel> GetThermostatsFromControlPage(ControlPage controlPage)
        {
            // A null page gives null rather than an empty sequence, which callers such as
            // UpdateThermostats treat as nothing to apply.
            if (controlPage == null) return null;
            var thermostatPages = controlPage.Tstats;
            // Select is lazy, so the view models are built only when the sequence is enumerated,
            // for example by AddOrUpdate.
            return thermostatPages?.Select(tstat => new ThermostatViewModel(tstat));
        }

        private async Task<ThermostatScheduleResponse> GetRemoteThermostatSchedule(Guid thermostatId,
                                                                                   Priority priority = Priority.UserInitiated)
        {
            try
            {
                var response = ExecuteTaskWithRetry(GetChannel(priority).GetThermostatSchedule(thermostatId));
                return await ExecuteTaskWithInternetCheck(response);
            }
            catch (Exception ex) when (ex is ApiException || ex is TimeoutException)
            {
                ErrorReportingService.TrackError(ex);
                return new ThermostatScheduleResponse
                {
                    Success = false,
                    Message = AppResource.IssueContactingTeltaLorServices
                };
            }
        }
    }
}
