/*
 * Keeps the flyout menu items in a DynamicData source list and turns each item on or off from the
 * default payloads of the energy data service. The constructor subscribes to that stream at once,
 * and LoadMenuItems later fills the list on a pool thread with the standard and advanced groups.
 * Each payload is cached in lastPayload and mapped to enabled states by the ShouldEnable rules,
 * while Storage and ElectricVehicles are held off. Setting a state on a missing key does nothing,
 * so a payload that arrives before the list is loaded takes effect only when LoadMenuItems
 * reapplies the cached one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData;
using TeltaLor.Domain.Models;
using TeltaLor.Resources;
using TeltaLor.Services;
using TeltaLor.Utils;
using TeltaLor.ViewModels;
using Xamarin.Forms;
using Switch = TeltaLor.Domain.Models.Switch;

namespace TeltaLor.Navigation
{
    public class FlyoutMenuItemsService : IFlyoutMenuItemsService
    {
        /// <summary>
        /// Shared list behind Connect. LoadMenuItems replaces its content, and SetMenuItemEnabled
        /// reads it to find items by Key.
        /// </summary>
        private readonly SourceList<FlyoutItemViewModel> menuItems = new SourceList<FlyoutItemViewModel>();
        private readonly IEnergyDataService energyDataService;
        /// <summary>
        /// Most recent non-null payload. SetEnabledState writes it from the subscription, and
        /// LoadMenuItems reads it so a rebuilt list gets the current rules. It is null until the
        /// first payload arrives.
        /// </summary>
        private DefaultPayLoad lastPayload;

        public FlyoutMenuItemsService(IEnergyDataService energyDataService = null)
        {
            this.energyDataService = energyDataService.Locate();
            SubscribeToDefaultEnergyData();
        }

        /// <summary>
        /// Each subscriber first gets the current items, then one change set per later edit.
        /// </summary>
        public IObservable<IChangeSet<FlyoutItemViewModel>> Connect() => menuItems.Connect();

        public Task LoadMenuItems()
        {
            // Builds and publishes the items on a pool thread. Awaiting the returned task is how a
            // caller knows the list is filled and the states are applied.
            return Task.Run(() =>
            {
                var generatedMenuItems = new List<FlyoutItemViewModel>();
                
                generatedMenuItems.AddRange(StandardGroup());
                generatedMenuItems.AddRange(AdvancedGroup());

                // Clear and AddRange run in one Edit, so subscribers see a single change set and
                // never an empty list between the two steps.
                menuItems.Edit(innerList =>
                {
                    innerList.Clear();
                    innerList.AddRange(generatedMenuItems);
                });

                // New items start enabled, so they take the rules of the last payload that arrived.
                TurnOffFutureFeatures();
                // Before any payload, lastPayload is null and SetEnabledState returns at once, so
                // only the two future items end up off.
                SetEnabledState(lastPayload);
            });
        }

        /// <summary>
        /// Standard items leave Group unset, while every advanced item sets the Advanced group.
        /// SortOrder restarts at 0 in each group.
        /// </summary>
        IEnumerable<FlyoutItemViewModel> StandardGroup()
        {
            return new List<FlyoutItemViewModel>
            {
                new FlyoutItemViewModel
                {
                    Key = "Now",
                    Title = AppResource.Now,
                    Icon = "\uF2F2",
                    Target = "NowPage",
                    SortOrder = 0
                },
                new FlyoutItemViewModel
                {
                    Key = "Control",
                    Title = AppResource.Control,
                    Icon = "\uF085",
                    Target = "ControlPage",
                    SortOrder = 1
                },
                new FlyoutItemViewModel
                {
                    Key = "Costing",
                    Title = AppResource.Costing,
                    Icon = "\uF670",
                    Target = "CostingPage",
                    SortOrder = 2
                },
                new FlyoutItemViewModel
                {
                    Key = "Energy",
                    Title = AppResource.Energy,
                    Icon = "\uF1E6",
                    Target = "EnergyPage",
                    SortOrder = 3
                },
                new FlyoutItemViewModel()
                {
                    Key = "Thermal",
                    Title = AppResource.Thermal,
                    Icon = "\uF76A",
                    Target = "ThermalPage",
                    SortOrder = 4
                },
                new FlyoutItemViewModel
                {
                    Key = "Solar",
                    Title = AppResource.Solar,
                    Icon = "\uF5BA",
                    Target = "SolarPage",
                    SortOrder = 5
                },
                new FlyoutItemViewModel()
                {
                    Key = "Notifications",
                    Title = AppResource.Notifications,
                    Icon = "\uF310",
                    Target = "NotificationsPage",
                    SortOrder = 6
                },
                new FlyoutItemViewModel
                {
                    Key = "Storage",
                    Title = AppResource.Storage,
                    Icon = "\uF376",
                    Target = null,
                    SortOrder = 7
                },
                new FlyoutItemViewModel
                {
                    Key = "ElectricVehicles",
                    Title = AppResource.ElectricVehicles,
                    Icon = "\uF1B9",
                    Target = null,
                    SortOrder = 11
                },
            };
        }

        IEnumerable<FlyoutItemViewModel> AdvancedGroup()
        {
            return new List<FlyoutItemViewModel>()
            {
                new FlyoutItemViewModel()
                {
                    Key = "Scheduling",
                    Title = AppResource.Scheduling,
                    Icon = "\uF073",
                    Target = "SchedulingPage",
                    SortOrder = 0,
                    Group = NavigationMenuItemKeys.Groups.Advanced
                },
                new FlyoutItemViewModel()
                {
                    Key = "DemandLimits",
                    Title = AppResource.DemandLimits,
                    Icon = "\uF341",
                    Target = "DemandLimitsPage",
                    SortOrder = 1,
                    Group = NavigationMenuItemKeys.Groups.Advanced
                },
                new FlyoutItemViewModel()
                {
                    Key = "DemandPriorities",
                    Title = AppResource.DemandPriorities,
                    Icon = "\uF161",
                    Target = "DemandPrioritiesPage",
                    SortOrder = 2,
                    Group = NavigationMenuItemKeys.Groups.Advanced
                },
            };
        }

        void SubscribeToDefaultEnergyData()
        {
            // Runs from the constructor while the list is still empty, so it has no effect until
            // items exist.
            TurnOffFutureFeatures();

            // The subscription handle is not kept, so the subscription lasts as long as the stream
            // does. Because SubscribeOn and ObserveOn use pool schedulers, SetEnabledState runs
            // off the UI thread.
            energyDataService.DefaultData
                .SubscribeOn(TaskPoolScheduler.Default)
                .ObserveOn(Scheduler.Default)
                .Subscribe(SetEnabledState);
        }

        void TurnOffFutureFeatures()
        {
            SetMenuItemEnabled("Storage", false);
            SetMenuItemEnabled("ElectricVehicles", false);
        }

        /// <summary>
        /// Null payloads are ignored and keep both the previous states and the cache. Each rule
        /// below reads only the payload, so the same payload gives the same states.
        /// </summary>
        void SetEnabledState(DefaultPayLoad payload)
        {
            if (payload == null)
                return;
            lastPayload = payload;

            SetMenuItemEnabled("Solar",
                ShouldEnableSolarPageMenuItem(payload));

            SetMenuItemEnabled("Thermal",
                ShouldEnableThermalPageMenuItem(payload));

            SetMenuItemEnabled("Control",
                ShouldEnableControlPageMenuItem(payload));

            SetMenuItemEnabled("Scheduling",
                ShouldEnableThermostatsMenuItem(payload));

            SetMenuItemEnabled("DemandLimits",
                ShouldEnableDemandPageMenuItem(payload));
            
            // Both demand items share the gateway rule, so they are enabled or disabled together.
            SetMenuItemEnabled("DemandPriorities",
                ShouldEnableDemandPageMenuItem(payload));

            // Runs last so Storage and ElectricVehicles stay off after every payload.
            TurnOffFutureFeatures();
        }

        bool RandomEnabled() => new Random().Next(100) <= 50;

        /// <summary>
        /// For example, a payload with a GatewayGuid turns on DemandLimits and DemandPriorities,
        /// and a null GatewayGuid turns both off.
        /// </summary>
        bool ShouldEnableDemandPageMenuItem(DefaultPayLoad payload) 
        => payload?.GatewayGuid != null;

        bool ShouldEnableThermostatsMenuItem(DefaultPayLoad payload)
        => IsAnyThermostats(payload);
        
        bool ShouldEnableSolarPageMenuItem(DefaultPayLoad payload) 
            => payload?.SolarPage != null;

        bool ShouldEnableThermalPageMenuItem(DefaultPayLoad payload)
            => payload?.ThermalPage != null;

        /// <summary>
        /// For example, no thermostats and two switches give false || true, so Control is enabled.
        /// A missing ControlPage or missing lists give false through the ?? fallbacks.
        /// </summary>
        bool ShouldEnableControlPageMenuItem(DefaultPayLoad payload) 
            => IsAnyThermostats(payload) || IsAnySwitches(payload);

        bool IsAnySwitches(DefaultPayLoad payload) => payload?.ControlPage?.Switches?.Any() ?? false;

        bool IsAnyThermostats(DefaultPayLoad payload) => payload?.ControlPage?.Tstats?.Any() ?? false;

        public void SetMenuItemEnabled(string key, bool enable)
        {
            // Takes the first item whose Key matches exactly and case-sensitively. An unknown key,
            // or any key looked up before LoadMenuItems, yields null and the call does nothing.
            var item = menuItems.Items.FirstOrDefault(item => item.Key.Equals(key));
            item?.SetIsEnabled(enable);
        }
    }
}
