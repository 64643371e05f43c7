/*
 * Exposes the thermostats as DynamicData change sets keyed by Guid, together with fetches and a
 * schedule save that take a Fusillade priority.
 */
using System;
using System.Threading.Tasks;
using DynamicData;
using Fusillade;
using TeltaLor.Domain.Models;
using TeltaLor.ViewModels.Entities;

namespace TeltaLor.Services
{
    /// <summary>
    /// The site's thermostats and their schedules.
    /// </summary>
    public interface IThermostatService
    {
        IObservable<IChangeSet<ThermostatViewModel, Guid>> Connect();
        Task<ThermostatsViewModel> GetThermostats(Priority priority = Priority.UserInitiated, bool forceRefresh = false);
        Task<ThermostatScheduleResponse> GetThermostatSchedule(Guid thermostatId, Priority priority = Priority.UserInitiated, bool forceRefresh = false);
        Task<Simple> SetThermostatSchedule(TstatSchedule schedule, Priority priority = Priority.UserInitiated);
        /// <summary>
        /// Takes a single thermostat's Guid, so invalidation is named per thermostat rather than
        /// for the whole list.
        /// </summary>
        Task InvalidateCachedValue(Guid thermostatId);
        /// <summary>
        /// CurrentThermostat is read synchronously, while GetThermostatAsync returns a thermostat
        /// through a Task.
        /// </summary>
        ThermostatViewModel CurrentThermostat { get; }
        Task<ThermostatViewModel> GetThermostatAsync();
    }
}
