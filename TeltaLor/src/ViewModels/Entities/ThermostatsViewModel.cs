using System.Collections.Generic;
using TeltaLor.Domain.Models;

namespace TeltaLor.ViewModels.Entities
{
    /// <summary>
    /// The site's thermostats, or the failure that kept them from loading.
    /// </summary>
    public class ThermostatsViewModel : Simple
    {
        public ThermostatsViewModel()
        {
        }

        public ThermostatsViewModel(IEnumerable<ThermostatViewModel> thermostats)
        {
            Thermostats = thermostats;
            Success = true;
        }

        public IEnumerable<ThermostatViewModel> Thermostats { get; set; }
    }
}
