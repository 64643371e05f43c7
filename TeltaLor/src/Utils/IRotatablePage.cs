/*
 * Adapts a tabbed page to device orientation through default interface methods. In landscape the
 * tab header and the Shell nav bar are hidden; otherwise the tabs show images and the nav bar is
 * visible. CreateOrientationListener applies the current state, subscribes to orientation changes,
 * and subscribes each tab content that is an IFullscreenChartTabListener. Every subscription goes
 * into Subscriptions for the page to dispose.
 */
using TeltaLor.Display;
using TeltaLor.ViewModels;
using TeltaLor.Views;
using Syncfusion.XForms.TabView;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace TeltaLor.Utils
{
    public interface IRotatablePage
    {
        object BindingContext { get; }
        SfTabView Tabs { get; }
        List<IDisposable> Subscriptions { get; }

        private void HandleLandscapeOrientation(bool? isLandscape = null)
        {
            // An explicit argument wins; otherwise the binding context's IsLandscape is used;
            // otherwise the page falls back to portrait.
            var useIsLandscape = isLandscape ?? (BindingContext as IOrientationAware)?.IsLandscape ?? false;
            SetTabMode(useIsLandscape);
            // The cast requires the implementer to be a BindableObject.
            Shell.SetNavBarIsVisible((BindableObject)this, !useIsLandscape);
        }

        private void SetTabMode(bool isLandscape)
        {
            Tabs.DisplayMode = isLandscape ? TabDisplayMode.NoHeader : TabDisplayMode.Image;
        }

        public void CreateOrientationListener(IDeviceDisplay deviceDisplay)
        {
            // Applies the current state before subscribing, so the page is correct even before the
            // first change.
            HandleLandscapeOrientation();
            var orientationListener = deviceDisplay.Orientation.Subscribe(orientation =>
            {
                // Only Landscape counts as landscape; any other orientation value is treated as
                // portrait.
                var isLandscape = orientation == Xamarin.Essentials.DisplayOrientation.Landscape;
                HandleLandscapeOrientation(isLandscape);
            });
            Subscriptions.Add(orientationListener);

            var chartsOnLandscape = Tabs.Items.Select(i => i.Content);
            foreach (var chart in chartsOnLandscape)
            {
                var subscription = (chart as IFullscreenChartTabListener)?.CreateOrientationListener(deviceDisplay);
                if (subscription != null)
                {
                    Subscriptions.Add(subscription);
                }
            }
        }
    }
}
