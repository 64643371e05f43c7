/*
 * Sizes a page grid's last row to its content in landscape and to the remaining space otherwise,
 * applying the current orientation at once and again on each change.
 */
using TeltaLor.Display;
using TeltaLor.ViewModels;
using System;
using System.Linq;
using System.Reactive.Linq;
using Xamarin.Forms;
using Essentials = Xamarin.Essentials;

namespace TeltaLor.Views
{
    public interface IFullscreenChartTabListener
    {
        object BindingContext { get; set; }
        Grid LayoutGrid { get; }

        IDisposable CreateOrientationListener(IDeviceDisplay deviceDisplay)
        {
            HandleLandscapeOrientation();

            return deviceDisplay.Orientation
                                .Subscribe(orientation => {

                                    var isLandscape = orientation == Essentials.DisplayOrientation.Landscape;
                                    HandleLandscapeOrientation(isLandscape);
                                });
        }

        public void HandleLandscapeOrientation(bool? isLandscape = default)
        {
            // Without an argument, the orientation comes from the binding context, which must
            // implement IOrientationAware or the cast throws.
            isLandscape = isLandscape ?? ((IOrientationAware)BindingContext).IsLandscape;

            // The grid needs at least one row, since LastOrDefault yields null when there are
            // none.
            LayoutGrid
                .RowDefinitions
                .LastOrDefault()
                .Height = isLandscape.Value ? GridLength.Auto : GridLength.Star;
        }
    }
}
