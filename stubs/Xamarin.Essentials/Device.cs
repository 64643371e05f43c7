// Stand-in for Xamarin.Essentials' DeviceDisplay and MainThread: a fixed phone-like display that a
// host can change, and the main thread of whatever Xamarin.Forms platform is installed.
using System;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public enum DisplayOrientation
    {
        Portrait,
        Landscape
    }

    public readonly record struct DisplayInfo(double Width, double Height, double Density, DisplayOrientation Orientation);

    public class DisplayInfoChangedEventArgs(DisplayInfo displayInfo) : EventArgs
    {
        public DisplayInfo DisplayInfo { get; } = displayInfo;
    }

    public static class DeviceDisplay
    {
        private static DisplayInfo mainDisplayInfo = new DisplayInfo(1080, 2340, 2.75, DisplayOrientation.Portrait);

        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;

        // Sizes are in pixels. Setting it (the host turning the phone) raises MainDisplayInfoChanged.
        public static DisplayInfo MainDisplayInfo
        {
            get => mainDisplayInfo;
            set
            {
                mainDisplayInfo = value;
                MainDisplayInfoChanged?.Invoke(null, new DisplayInfoChangedEventArgs(value));
            }
        }
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => Device.BeginInvokeOnMainThread(action);
    }
}
