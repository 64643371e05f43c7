/*
 * Holds an editable thermostat for the control page, together with the mode enum it uses. A view
 * model is created from a server Tstat, as a copy of another view model, or from JSON through the
 * private constructor and public setters. Mode and the two set points raise change notifications
 * only when their value actually changes; the other properties are plain auto-properties with no
 * notification.
 */
using System;
using System.Windows.Input;
using Newtonsoft.Json;
using TeltaLor.Domain.Models;

namespace TeltaLor.ViewModels.Entities
{
    /// <summary>
    /// The order matches the mode byte the portal takes in TstatSetPoints.
    /// </summary>
    public enum ThermostatMode
    {
        /// <summary>
        /// Values follow declaration order (Off 0, Heat 1, Cool 2, Auto 3), so inserting or
        /// reordering members changes these numbers.
        /// </summary>
        Off,
        Heat,
        Cool,
        Auto
    }

    /// <summary>
    /// One thermostat as the control page edits it: identity, mode and set points, with the
    /// command that cancels its schedule override.
    /// </summary>
    public class ThermostatViewModel : EntityViewModelBase
    {
        ThermostatMode mode;
        double? coolTemperature;
        double? heatTemperature;

        /// <summary>
        /// The attribute lets Json.NET use this private constructor and then fill the public
        /// setters; CancelOverrideCommand is ignored, so it stays null after deserializing.
        /// </summary>
        [JsonConstructor]
        private ThermostatViewModel()
        {
        }

        public ThermostatViewModel(Tstat tstat, ICommand cancelOverrideCommand = null)
        {
            Id = tstat.Guid;
            HostDeviceId = tstat.HostDeviceGuid;
            Name = tstat.Name;
            // Matching ignores case, so "cool" gives Cool; an unknown or null mode leaves mode at
            // its default, Off.
            Enum.TryParse(tstat.Mode, true, out mode);
            coolTemperature = tstat.CoolTemp;
            heatTemperature = tstat.HeatTemp;
            CurrentTemperature = tstat.CurrentTemp;
            IsShedding = tstat.IsShedding;
            ScheduleIsBeingOverriden = tstat.ScheduleIsBeingOverriden;
            CancelOverrideCommand = cancelOverrideCommand;
        }

        /// <summary>
        /// Copies the other thermostat's values, so edits on one leave the other unchanged.
        /// </summary>
        public ThermostatViewModel(ThermostatViewModel other, ICommand cancelOverrideCommand)
        {
            Id = other.Id;
            HostDeviceId = other.HostDeviceId;
            Name = other.Name;
            mode = other.Mode;
            coolTemperature = other.CoolTemperature;
            heatTemperature = other.HeatTemperature;
            CurrentTemperature = other.CurrentTemperature;
            IsShedding = other.IsShedding;
            ScheduleIsBeingOverriden = other.ScheduleIsBeingOverriden;
            CancelOverrideCommand = cancelOverrideCommand;
        }

        public Guid Id { get; set; }
        public Guid HostDeviceId { get; set; }
        public string Name { get; set; }
        public double? CurrentTemperature { get; set; }
        public bool IsShedding { get; set; }
        public bool ScheduleIsBeingOverriden { get; set; }

        [JsonIgnore]
        public ICommand CancelOverrideCommand { get; set; }

        public ThermostatMode Mode
        {
            get => mode;
            set
            {
                // Equal values return early, so setting the same mode again raises no
                // notification.
                if (mode == value) return;
                mode = value;
                OnPropertyChanged();
            }
        }

        public double? CoolTemperature
        {
            get => coolTemperature;
            set
            {
                // Nullable comparison treats two nulls as equal, so clearing an already empty set
                // point raises nothing.
                if (coolTemperature == value) return;
                coolTemperature = value;
                OnPropertyChanged();
            }
        }

        public double? HeatTemperature
        {
            get => heatTemperature;
            set
            {
                if (heatTemperature == value) return;
                heatTemperature = value;
                OnPropertyChanged();
            }
        }
    }
}
