using Syncfusion.SfChart.XForms;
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
            InitializeAdditionalAxis();
            // RootGrid is assigned by InitializeComponent, so this must come after it.
            LayoutGrid = RootGrid;
        }

        public Grid LayoutGrid { get; }

        /// <summary>
        /// The demand lines (kW) get their own right-hand axis, apart from the usage columns (kWh).
        /// </summary>
        private void InitializeAdditionalAxis()
        {
            var rightAxis = new NumericalAxis
            {
                ShowMajorGridLines = false,
                OpposedPosition = true,
                AxisLineStyle = { StrokeWidth = 0 },
                MajorTickStyle = { StrokeWidth = 0 }
            };

            OnPeakDemandSeries.YAxis = rightAxis;
            OffPeakDemandSeries.YAxis = rightAxis;
        }
    }
}
