/*
 * A chart tab view that loads its XAML, moves both demand series onto one extra numeric axis on
 * the opposite side, and exposes its root grid.
 */
namespace TeltaLor.Views.Energy {
[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
public partial class LastMonthEnergyPage : global::Xamarin.Forms.ContentView, global::TeltaLor.Views.IFullscreenChartTabListener {

	public LastMonthEnergyPage ()
	{
		InitializeComponent ();

		// Runs after InitializeComponent, because the series fields it uses are assigned there.
		InitializeAdditionalAxis ();
            
		LayoutGrid = RootGrid;
	}

	public global::Xamarin.Forms.Grid LayoutGrid { get; }

	private void InitializeAdditionalAxis ()
	{
		var rightAxis = new global::Syncfusion.SfChart.XForms.NumericalAxis {
			ShowMajorGridLines = false,
			OpposedPosition = true,
			AxisLineStyle = { StrokeWidth = 0 },
			MajorTickStyle = { StrokeWidth = 0 }
		};
		
		// Sharing one axis object gives both demand series the same scale.
		OnPeakDemandSeries.YAxis = rightAxis;
		OffPeakDemandSeries.YAxis = rightAxis;
	}
}
}
