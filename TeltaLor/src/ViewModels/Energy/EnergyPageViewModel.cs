using TeltaLor.Display;

namespace TeltaLor.ViewModels.Energy
{
    /// <summary>
    /// The Energy page around its this month, last month and last year tabs.
    /// </summary>
    public class EnergyPageViewModel : ChartPageViewModel
    {
        public EnergyPageViewModel() : this(null)
        {
        }

        public EnergyPageViewModel(IDeviceDisplay deviceDisplay = null) : base(deviceDisplay)
        {
        }
    }
}
