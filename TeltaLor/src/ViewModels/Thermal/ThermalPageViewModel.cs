using TeltaLor.Display;

namespace TeltaLor.ViewModels.Thermal
{
    /// <summary>
    /// The Thermal page around its this month, last month and last year tabs.
    /// </summary>
    public class ThermalPageViewModel : ChartPageViewModel
    {
        public ThermalPageViewModel() : this(null)
        {
        }

        public ThermalPageViewModel(IDeviceDisplay deviceDisplay = null) : base(deviceDisplay)
        {
        }
    }
}
