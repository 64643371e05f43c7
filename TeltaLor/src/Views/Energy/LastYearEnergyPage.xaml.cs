using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views.Energy
{
    /// <summary>
    /// The Energy page's tab for the last year, a column a month: usage columns, demand lines and their totals.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LastYearEnergyPage : ContentView, IFullscreenChartTabListener
    {
        public LastYearEnergyPage()
        {
            InitializeComponent();
            DemandAxis.Apply(OnPeakDemandSeries, OffPeakDemandSeries);
            // RootGrid is assigned by InitializeComponent, so this must come after it.
            LayoutGrid = RootGrid;
        }

        public Grid LayoutGrid { get; }
    }
}
