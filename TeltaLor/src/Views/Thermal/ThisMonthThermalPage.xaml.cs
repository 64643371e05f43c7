/*
 * Loads its compiled XAML, publishes the root grid as LayoutGrid, and serves the fullscreen chart
 * tab listener interface by passing its binding context straight through to the view's own.
 */
using TeltaLor.HCControls;
using TeltaLor.ViewModels.Thermal;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views.Thermal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThisMonthThermalPage : ContentView, IFullscreenChartTabListener
    {
        public ThisMonthThermalPage()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which assigns RootGrid; the get-only
            // LayoutGrid can be set only here.
            LayoutGrid = RootGrid;
        }

        public Grid LayoutGrid { get; }

        /// <summary>
        /// Reachable only through the interface, this reads and writes the same binding context as
        /// the view itself.
        /// </summary>
        object IFullscreenChartTabListener.BindingContext 
        { 
            get
            {
                return base.BindingContext;
            }
            set
            {
                base.BindingContext = value;
            }
        }
    }
}
