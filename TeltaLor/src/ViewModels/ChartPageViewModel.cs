using TeltaLor.Display;
using TeltaLor.Utils;

namespace TeltaLor.ViewModels
{
    /// <summary>
    /// Base for the Energy, Thermal and Solar pages, whose tabs load their own data: the page only
    /// follows the display's orientation, which hides its tab headers and nav bar in landscape.
    /// </summary>
    public abstract class ChartPageViewModel : ViewModelBase, IOrientationAware
    {
        bool isLandscape;

        protected ChartPageViewModel(IDeviceDisplay deviceDisplay = null)
        {
            deviceDisplay.Locate().FollowLandscape(value => IsLandscape = value);
        }

        public bool IsLandscape
        {
            get => isLandscape;
            private set => SetProperty(ref isLandscape, value);
        }
    }
}
