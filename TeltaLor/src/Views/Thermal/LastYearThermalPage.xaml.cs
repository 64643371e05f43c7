/*
 * A compiled XAML view that exposes its root grid, and its binding context through the fullscreen
 * chart tab listener interface.
 */
using TeltaLor.ViewModels.Thermal;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views.Thermal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LastYearThermalPage : ContentView, IFullscreenChartTabListener
    {
        public Grid LayoutGrid { get; }

        public LastYearThermalPage()
        {
            InitializeComponent();
            // Assigned after InitializeComponent, which builds the XAML tree that RootGrid belongs
            // to.
            LayoutGrid = RootGrid;
        }

        object IFullscreenChartTabListener.BindingContext
        {
            get => this.BindingContext;
            set => this.BindingContext = value;
        }
    }
}
