/*
 * Shows the solar tab view as a rotatable page: each time it appears it starts an orientation
 * listener from the located device display, and each time it disappears it disposes and clears the
 * subscriptions held in Subscriptions.
 */
using System;
using System.Collections.Generic;
using TeltaLor.Display;
using TeltaLor.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views.Solar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolarPage : UnspecifiedOrientationPage, IRotatablePage {
        private readonly IDeviceDisplay deviceDisplay;
        public SolarPage() : this(null) {}

        private readonly List<IDisposable> subscriptions = new List<IDisposable>();
        public SolarPage(IDeviceDisplay deviceDisplay = null) {
            // Locate is called even when the argument is null, as it is when the parameterless
            // constructor is used.
            this.deviceDisplay = deviceDisplay.Locate();
            InitializeComponent();
            // This must follow InitializeComponent, because TabView is only assigned when the XAML
            // loads.
            Tabs = TabView;
            Subscriptions = new List<IDisposable>();
        }

        /// <summary>
        /// A new listener is created on every appearance, since OnDisappearing disposes what the
        /// previous one registered.
        /// </summary>
        protected override void OnAppearing() {
            base.OnAppearing();
            ((IRotatablePage) this).CreateOrientationListener(this.deviceDisplay);
        }

        protected override void OnDisappearing() {
            // Disposes whatever the orientation listener and tabs registered while visible, and
            // empties the list for the next appearance.
            Subscriptions?.ForEach((sub) => sub.Dispose());
            Subscriptions?.Clear();
            base.OnDisappearing();
        }

        public Syncfusion.XForms.TabView.SfTabView Tabs { get; }
        public List<IDisposable> Subscriptions { get; }
    }
}
