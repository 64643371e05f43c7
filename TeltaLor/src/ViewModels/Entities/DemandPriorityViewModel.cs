/*
 * Wraps one DevicePriority entry (device id, name, type and priority) as a bindable item. The
 * values are copied once in the constructor and the setters only notify on a real change.
 * AvailablePriorities supplies the fixed set of choices for picking a priority.
 */
using TeltaLor.Domain.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeltaLor.ViewModels.Entities
{
    public class DemandPriorityViewModel : EntityViewModelBase
    {
        Guid deviceGuid;
        string name;
        string type;
        int priority;

        public Guid DeviceGuid
        {
            get => deviceGuid;
            set
            {
                if (deviceGuid == value)
                {
                    return;
                }

                deviceGuid = value;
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

        public string Type
        {
            get => type;
            set
            {
                if (String.Equals(type, value, StringComparison.Ordinal))
                {
                    return;
                }

                type = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The setter accepts any int and does not enforce the 0 to 10 range that
        /// AvailablePriorities offers.
        /// </summary>
        public int Priority
        {
            get => priority;
            set
            {
                if (priority == value)
                {
                    return;
                }

                priority = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Values are copied, not linked, so later edits to devicePriority do not show here. A null
        /// argument throws on the first access.
        /// </summary>
        public DemandPriorityViewModel(DevicePriority devicePriority)
        {
            DeviceGuid = devicePriority.DeviceGuid;
            Name = devicePriority.Name;
            Type = devicePriority.Type;
            Priority = devicePriority.Priority;
        }

        /// <summary>
        /// Enumerable.Range(0, 11) yields the 11 values 0 through 10 inclusive. A new list is built
        /// on every read of the property.
        /// </summary>
        public List<int> AvailablePriorities => Enumerable.Range(0, 11).ToList();
    }
}
