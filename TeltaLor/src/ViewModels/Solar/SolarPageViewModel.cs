using TeltaLor.Display;

namespace TeltaLor.ViewModels.Solar
{
    /// <summary>
    /// The Solar page around its this month, last month and last year tabs.
    /// </summary>
    public class SolarPageViewModel : ChartPageViewModel
    {
        public SolarPageViewModel() : this(null)
        {
        }

        public SolarPageViewModel(IDeviceDisplay deviceDisplay = null) : base(deviceDisplay)
        {
        }
    }
}
