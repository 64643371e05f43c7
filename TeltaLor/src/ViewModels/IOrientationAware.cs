using System;
using System.Reactive.Disposables;
using TeltaLor.Display;
using Xamarin.Essentials;

namespace TeltaLor.ViewModels
{
    /// <summary>
    /// A view model that knows whether the display is in landscape, which the chart pages use to
    /// show only the chart.
    /// </summary>
    public interface IOrientationAware
    {
        bool IsLandscape { get; }
    }

    public static class OrientationAwareExtensions
    {
        /// <summary>
        /// Hands setIsLandscape the display's current state, then each change; with no display
        /// registered it stays portrait.
        /// </summary>
        public static IDisposable FollowLandscape(this IDeviceDisplay deviceDisplay, Action<bool> setIsLandscape)
        {
            if (deviceDisplay == null) return Disposable.Empty;

            setIsLandscape(deviceDisplay.GetCurrentOrientation() == DisplayOrientation.Landscape);
            return deviceDisplay.Orientation.Subscribe(orientation => setIsLandscape(orientation == DisplayOrientation.Landscape));
        }
    }
}
