/*
 * Loads the site's thermostats through the thermostat service for the loader. A failed response
 * becomes an exception, and the list is kept in Thermostats. A refresh takes a second path,
 * through the loader's PerformRefresh and SafeHydrate, and sets the list from the refreshed
 * payload. The command opens the schedules page for the chosen thermostat, identified by its Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fusillade;
using MvvmHelpers.Commands;
using MvvmHelpers.Interfaces;
using TeltaLor.Services;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Entities;

namespace TeltaLor.ViewModels.Scheduling
{
    /// <summary>
    /// Page model for choosing a thermostat whose schedules to open: the site's thermostats, and a
    /// command that navigates to the chosen one's schedules.
    /// </summary>
    public class SchedulingPageViewModel : HydratedViewModel<IEnumerable<ThermostatViewModel>, ThermostatsViewModel>
    {
        readonly IThermostatService thermostatService;
        IList<ThermostatViewModel> thermostats;

        public SchedulingPageViewModel() : this(thermostatService: null)
        {
        }

        public SchedulingPageViewModel(IThermostatService thermostatService = null)
        {
            this.thermostatService = thermostatService.Locate();
            // The command is created before the load starts, so it already exists when the view
            // binds to it.
            OpenScheduleCommand = new AsyncCommand<ThermostatViewModel>(OpenSchedule);
            Loader.Load(Initialize);
        }

        public IList<ThermostatViewModel> Thermostats
        {
            get => thermostats;
            private set => SetProperty(ref thermostats, value);
        }

        public IAsyncCommand<ThermostatViewModel> OpenScheduleCommand { get; }

        protected override async Task<IEnumerable<ThermostatViewModel>> Initialize(bool isRefreshing)
        {
            var result = await thermostatService.GetThermostats(Priority.UserInitiated, isRefreshing);
            // A null result is not treated as an error: Thermostats becomes null and the loader
            // receives null.
            if (result != null && !result.Success)
            {
                throw new Exception(result.Message);
            }
            // The list is copied into a new List, so later changes to the service's sequence don't
            // reach the bound property.
            Thermostats = result?.Thermostats?.ToList();
            return Thermostats;
        }

        /// <summary>
        /// The payload counts as empty for a null payload, for a null thermostat list and for a
        /// list with no entries.
        /// </summary>
        protected override bool CheckPayloadIsEmpty(ThermostatsViewModel payload) => !(payload?.Thermostats?.Any() ?? false);

        public override async Task Refresh()
        {
            // The refreshed payload goes to SafeHydrate along with a setter that replaces
            // Thermostats with a fresh list.
            SafeHydrate(await Loader.PerformRefresh(thermostatService.GetThermostats(Priority.UserInitiated, true)),
                payload => Thermostats = payload.Thermostats.ToList());
        }

        /// <summary>
        /// The schedules page reads the thermostat from the query's "id".
        /// </summary>
        Task OpenSchedule(ThermostatViewModel thermostat)
            => NavigationService.Navigate("ThermostatSchedulesPage", $"id={thermostat.Id}");
    }
}
