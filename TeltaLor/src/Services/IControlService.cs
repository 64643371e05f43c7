/*
 * Callers observe ControlPage and the switch collection. Each change method sends one request at a
 * Fusillade priority, which is UserInitiated unless another is given.
 */
using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using DynamicData;
using Fusillade;
using TeltaLor.Domain.Models;
using TeltaLor.ViewModels.Entities;

namespace TeltaLor.Services
{
    /// <summary>
    /// Reads and changes the control settings: thermostats, demand control and switches.
    /// </summary>
    public interface IControlService
    {
        /// <summary>
        /// Because this observable is connectable, subscribers receive values only after Connect is
        /// called on it.
        /// </summary>
        IConnectableObservable<ControlPage> ControlPage { get; }
        /// <summary>
        /// DynamicData change sets, keyed by each switch's Guid.
        /// </summary>
        IObservable<IChangeSet<SwitchViewModel, Guid>> SwitchesConnect();

        Task<ControlPage> GetControlSettings(Priority priority = Priority.UserInitiated, bool forceRefresh = false);
        Task<SetDemandManagementResponse> SetDemandControl(Guid gatewayId, bool enabled, Priority priority = Priority.UserInitiated);
        Task<ControlPage> UpdateThermostatSettings(Settings settings, Priority priority = Priority.UserInitiated);
        Task<ControlPage> CancelThermostatOverride(Guid deviceId, Priority priority = Priority.UserInitiated);
        Task<Simple> SetSwitchStatus(Guid hostDeviceId, Guid switchId, bool enabled, Priority priority = Priority.UserInitiated);
    }
}
