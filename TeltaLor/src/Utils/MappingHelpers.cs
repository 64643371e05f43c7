/*
 * Extension methods that turn domain models into view models, and view models back into settings
 * and request objects. The GetPopup overloads share one pattern: a null page or an empty PopupText
 * yields null. Otherwise the entry at index becomes a popup, built from the entry's first two
 * elements on most pages, or from the whole entry plus a fixed resource title on the two demand
 * pages. The Build methods construct a fresh request from the gateway id and the given items. None
 * of the methods keeps state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeltaLor.Domain.Models;
using TeltaLor.ViewModels.Entities;
using ControlPage = TeltaLor.Domain.Models.ControlPage;

namespace TeltaLor.Utils
{
    public static class MappingHelpers
    {
        /// <summary>
        /// Needs at least two elements: a shorter array throws IndexOutOfRangeException, and any
        /// elements past the second are ignored.
        /// </summary>
        public static DemandLimitViewModel ToDemandLimit(this double[] value, int month)
        {
            return new DemandLimitViewModel(month, value[0], value[1]);
        }

        public static List<NotificationViewModel> ToNotificationViewModels(this Notification[] notifications)
        {
            // Converts each notification through NotificationViewModel.FromModel, keeping array
            // order; a null array makes Select throw ArgumentNullException.
            return notifications.Select(NotificationViewModel.FromModel).ToList();
        }

        public static PopupViewModel GetPopup(this NowPage nowPage, int index)
        {
            // The check covers only a null page and an empty list; an index outside a non-empty
            // list still throws, and each entry must hold at least two elements.
            if (nowPage is null || !nowPage.PopupText.Any()) return null;

            var popup = nowPage.PopupText[index];
            return new PopupViewModel(popup[0], popup[1]);
        }

        public static PopupViewModel GetPopup(this ControlPage controlPage, int index)
        {
            if (controlPage is null || !controlPage.PopupText.Any()) return null;

            var popup = controlPage.PopupText[index];
            return new PopupViewModel(popup[0], popup[1]);
        }

        public static PopupViewModel GetPopup(this BillingPage billingPage, int index)
        {
            if (billingPage is null || !billingPage.PopupText.Any()) return null;

            var popup = billingPage.PopupText[index];
            return new PopupViewModel(popup[0], popup[1]);
        }

        public static PopupViewModel GetPopup(this EnergyPage energyPage, int index)
        {
            if (energyPage is null || !energyPage.PopupText.Any()) return null;

            var popup = energyPage.PopupText[index];
            return new PopupViewModel(popup[0], popup[1]);
        }

        public static PopupViewModel GetPopup(this ThermalPage thermalPage, int index)
        {
            if (thermalPage is null || !thermalPage.PopupText.Any()) return null;

            var popup = thermalPage.PopupText[index];
            return new PopupViewModel(popup[0], popup[1]);
        }

        public static PopupViewModel GetPopup(this SolarPage solarPage, int index)
        {
            if (solarPage is null || !solarPage.PopupText.Any()) return null;

            var popup = solarPage.PopupText[index];
            return new PopupViewModel(popup[0], popup[1]);
        }

        public static PopupViewModel GetPopup(this DemandLimitPage demandLimitPage, int index)
        {
            if (demandLimitPage is null || !demandLimitPage.PopupText.Any()) return null;

            var popup = demandLimitPage.PopupText[index];
            // Entries on this page are single texts, so the entry itself is the second argument
            // and the title comes from the DemandLimits resource.
            return new PopupViewModel(Resources.AppResource.DemandLimits, popup);
        }

        public static PopupViewModel GetPopup(this DemandPrioritiesPage demandPrioritiesPage, int index)
        {
            if (demandPrioritiesPage is null || !demandPrioritiesPage.PopupText.Any()) return null;

            var popup = demandPrioritiesPage.PopupText[index];
            // Same single-text layout as the demand-limit page, titled by the DemandPriorities
            // resource.
            return new PopupViewModel(Resources.AppResource.DemandPriorities, popup);
        }

        public static SwitchViewModel ToSwitchViewModel(this Switch @switch)
        {
            // HostDeviceGuid.Value throws InvalidOperationException when the switch has no host
            // device, so only switches with that id set can be mapped.
            return new SwitchViewModel
            {
                Id = @switch.Guid,
                Name = @switch.Name,
                HostDeviceId = @switch.HostDeviceGuid.Value,
                CurrentLoad = @switch.CurrentLoad,
                IsOn = @switch.State,
                IsBeingShed = @switch.IsBeingShed
            };
        }

        public static Settings ToSettings(this ThermostatViewModel viewModel, string activeSchedule, string overrideDuration)
        {
            // Wraps one thermostat's set points in a one-element TstatSettings list; the int casts
            // truncate toward zero, so 71.9 becomes 71, and a null CoolTemperature or
            // HeatTemperature throws.
            return new Settings
            {
                ActiveSchedule = activeSchedule,
                DeviceGuid = viewModel.HostDeviceId,
                OverrideDuration = overrideDuration,
                TstatSettings = new List<TstatSetPoints>
                {
                    new TstatSetPoints
                    {
                        Guid = viewModel.Id,
                        Mode = (byte) viewModel.Mode,
                        TempCool = (int) viewModel.CoolTemperature.Value,
                        TempHeat = (int) viewModel.HeatTemperature.Value
                    }
                }
            };
        }

        public static SetDemandProfileRequest Build(this SetDemandProfileRequest request, Guid gatewayId, IEnumerable<DemandLimitViewModel> demandLimits)
        {
            // Each limit becomes a two-element array [OnPeak, OffPeak], the positional layout
            // ToDemandLimit reads back by index, and the order of demandLimits is kept.
            return new SetDemandProfileRequest
            {
                GatewayGuid  = gatewayId,
                Limits = demandLimits
                   .Select(d => new[] { d.OnPeak, d.OffPeak }).ToArray()
            };
        }

        public static SetDemandPrioritiesRequest Build(this SetDemandPrioritiesRequest request, Guid gatewayId, IEnumerable<DemandPriorityViewModel> demandPriorities)
        {
            // Copies each priority's device id, name, priority and type into a DevicePriority,
            // preserving input order.
            return new SetDemandPrioritiesRequest
            {
                GatewayGuid = gatewayId,
                DevicePriorities = demandPriorities
                        .Select(d => new DevicePriority
                        {
                            DeviceGuid = d.DeviceGuid,
                            Name = d.Name,
                            Priority = d.Priority,
                            Type = d.Type
                        }).ToArray()
            };
        }
    }
}
