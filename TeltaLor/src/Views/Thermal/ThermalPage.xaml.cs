/*
 * A page with a tab view that hands the device display service to an orientation listener each
 * time it appears, and disposes and clears its subscription list each time it disappears.
 */
using System;
using System.Collections.Generic;
using TeltaLor.Display;
using TeltaLor.Markup.Extensions;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Thermal;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LocatorExtensions = TeltaLor.Utils.LocatorExtensions;

namespace TeltaLor.Views.Thermal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThermalPage : UnspecifiedOrientationPage, IRotatablePage
	{
        private readonly IDeviceDisplay deviceDisplay;

		public ThermalPage() : this(null)
        {
        }

        private readonly List<IDisposable> subscriptions = new List<IDisposable>();

        public ThermalPage(IDeviceDisplay deviceDisplay = null)
        {
            // Whatever Locate returns for the argument is stored, and the argument is null when
            // the parameterless constructor is used.
            this.deviceDisplay = deviceDisplay.Locate<IDeviceDisplay>();
            InitializeComponent();
            // TabView exists only after InitializeComponent has built the XAML.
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
            // Each subscription is disposed before the list is cleared, so the next appearance
            // starts with an empty list.
            Subscriptions?.ForEach(sub => sub.Dispose());
            Subscriptions?.Clear();
            base.OnDisappearing();
        }

        public Syncfusion.XForms.TabView.SfTabView Tabs { get; }

        public List<IDisposable> Subscriptions { get; }

        /// <summary>
        /// The interface member is implemented explicitly and returns the page's own binding
        /// context.
        /// </summary>
        object IRotatablePage.BindingContext => base.BindingContext;
    }
}
