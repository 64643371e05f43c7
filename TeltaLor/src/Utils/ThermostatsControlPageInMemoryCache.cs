/*
 * Snapshots the page's schedule and override-duration indexes and builds a new ThermostatViewModel
 * from each of its thermostats, passing null as the second constructor argument, into a list
 * separate from the page's collection.
 */
using System.Collections.Generic;
using System.Linq;
using TeltaLor.ViewModels;
using TeltaLor.ViewModels.Entities;

namespace TeltaLor.Utils
{
    public class ThermostatsControlPageInMemoryCache
    {
        public ThermostatsControlPageInMemoryCache(ThermostatsControlPageViewModel viewModel)
        {
            SelectedOverrideDurationIndex = viewModel.SelectedOverrideDurationIndex;
            SelectedScheduleIndex = viewModel.SelectedScheduleIndex;
            Thermostats = viewModel.Thermostats.Select(x => new ThermostatViewModel(x, null)).ToList();
        }

        public int SelectedScheduleIndex { get; set; }
        public int SelectedOverrideDurationIndex { get; set; }
        public List<ThermostatViewModel> Thermostats { get; set; }
    }
}
