/*
 * Builds a bindable switch row from a SwitchViewModel snapshot and can send on/off commands for
 * it. The constructor copies the switch's values once, so later changes to the source object are
 * not reflected. SetSwitchStatus sends the request through the control service using HostDeviceId
 * and Id, and on success marks the row dirty.
 */
using System;
using System.Threading.Tasks;
using TeltaLor.Domain.Models;
using TeltaLor.Services;
using TeltaLor.Utils;

namespace TeltaLor.ViewModels.Entities
{
    public class RelayAndSwitchViewModel : EntityViewModelBase
    {
        readonly IControlService controlService;

        /// <summary>
        /// Starts true, and nothing in this class clears it. Only outside callers change it, as
        /// with IsBusy.
        /// </summary>
        bool isInitialLoad = true;
        bool isBusy;
        bool isBeingShed;

        Guid id;
        Guid hostDeviceId;
        string name;
        double? currentLoad;
        bool isOn;
        bool isDirty;

        public RelayAndSwitchViewModel(SwitchViewModel @switch, IControlService controlService = null)
        {
            this.controlService = controlService.Locate();
            Id = @switch.Id;
            Name = @switch.Name;
            HostDeviceId = @switch.HostDeviceId;
            CurrentLoad = @switch.CurrentLoad;
            IsOn = @switch.IsOn;
            IsDirty = @switch.IsDirty;
            IsBeingShed = @switch.IsBeingShed;
        }

        public bool IsInitialLoad
        {
            get => isInitialLoad;
            set
            {
                if (isInitialLoad == value)
                {
                    return;
                }

                isInitialLoad = value;
                OnPropertyChanged();
            }
        }

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy == value)
                {
                    return;
                }

                isBusy = value;
                OnPropertyChanged();
            }
        }

        public bool IsBeingShed
        {
            get => isBeingShed;
            set
            {
                if (isBeingShed == value)
                {
                    return;
                }

                isBeingShed = value;
                OnPropertyChanged();
            }
        }

        public Guid Id
        {
            get => id;
            set
            {
                if (id == value)
                {
                    return;
                }

                id = value;
                OnPropertyChanged();
            }
        }

        public Guid HostDeviceId
        {
            get => hostDeviceId;
            set
            {
                if (hostDeviceId == value)
                {
                    return;
                }

                hostDeviceId = value;
                OnPropertyChanged();
            }
        }

        public string Name
        {
            get => name;
            set
            {
                if (String.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }

                name = value;
                OnPropertyChanged();
            }
        }

        public double? CurrentLoad
        {
            get => currentLoad;
            set
            {
                // Nullable.Equals treats two nulls as equal and null against a value as different,
                // so switching from no reading to 0.0 still notifies.
                if (Nullable.Equals(CurrentLoad, value))
                {
                    return;
                }

                currentLoad = value;
                OnPropertyChanged();
            }
        }

        public bool IsOn
        {
            get => isOn;
            set
            {
                if (isOn == value)
                {
                    return;
                }

                isOn = value;
                OnPropertyChanged();
            }
        }

        public bool IsDirty
        {
            get => isDirty;
            set
            {
                if (isDirty == value)
                {
                    return;
                }

                isDirty = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Returns the service response unchanged, including null, so callers can read Success and
        /// Message themselves.
        /// </summary>
        public async Task<Simple> SetSwitchStatus(bool value)
        {
            var response = await controlService.SetSwitchStatus(HostDeviceId, Id, value);
            // A null response or Success false leaves IsDirty untouched. IsDirty is only ever set
            // to true here, never cleared. IsOn is not changed by this call.
            if (response?.Success ?? false)
            {
                IsDirty = true;
            }

            return response;
        }
    }
}
