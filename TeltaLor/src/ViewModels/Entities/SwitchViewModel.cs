/*
 * Plain bindable record of one switch: its id, the host device it belongs to, name, optional
 * current load, and on, dirty and shed flags. It has no constructor, so the values start at their
 * defaults (Guid.Empty, null, false) until they are set. Each setter notifies only on a real
 * change.
 */
using System;

namespace TeltaLor.ViewModels.Entities
{
    public class SwitchViewModel : EntityViewModelBase
    {
        Guid id;
        /// <summary>
        /// Paired with Id to address the switch, as RelayAndSwitchViewModel does when it sends
        /// commands.
        /// </summary>
        Guid hostDeviceId;
        string name;
        double? currentLoad;
        bool isOn;
        bool isDirty;
        bool isBeingShed;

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

        /// <summary>
        /// A null CurrentLoad means no reading. Nullable.Equals compares null and values safely, so
        /// null to null does not notify.
        /// </summary>
        public double? CurrentLoad
        {
            get => currentLoad;
            set
            {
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

        /// <summary>
        /// IsDirty and IsBeingShed are only stored and notified here. Their meaning is set by
        /// whoever assigns them.
        /// </summary>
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
    }
}
