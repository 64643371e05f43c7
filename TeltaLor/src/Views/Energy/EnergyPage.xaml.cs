/*
 * Page that starts an orientation listener with its display each time it appears, and on
 * disappearing disposes and empties its subscription list. The XAML tab view and the subscription
 * list are exposed as properties.
 */
using System;
using System.Collections.Generic;
using TeltaLor.Display;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Energy;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views.Energy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnergyPage : UnspecifiedOrientationPage, IRotatablePage
    {
        private readonly IDeviceDisplay deviceDisplay;

        public EnergyPage() : this(null)
        {
        }

        public EnergyPage(IDeviceDisplay deviceDisplay = null)
        {
            this.deviceDisplay = deviceDisplay.Locate();
            InitializeComponent();
            // TabView is only set by InitializeComponent, so Tabs must be assigned after that
            // call.
            Tabs = TabView;
            Subscriptions = new List<IDisposable>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((IRotatablePage)this).CreateOrientationListener(deviceDisplay);
        }

        protected override void OnDisappearing()
        {
            // Disposing and then clearing means a later appearance starts with an empty list, and
            // no disposable is disposed twice.
            Subscriptions?.ForEach(sub => sub.Dispose());
            Subscriptions?.Clear();
            base.OnDisappearing();
        }

        public SfTabView Tabs { get; }
        public List<IDisposable> Subscriptions { get; }

        /// <summary>
        /// Explicit implementation that hands the page's own BindingContext to the rotation
        /// interface.
        /// </summary>
        object IRotatablePage.BindingContext => base.BindingContext;
    }
}
