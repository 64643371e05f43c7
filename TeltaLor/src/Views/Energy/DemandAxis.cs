using Syncfusion.SfChart.XForms;

namespace TeltaLor.Views.Energy
{
    /// <summary>
    /// The this month and last year tabs' right-hand axis: the demand lines (kW) are plotted on it,
    /// apart from the stacked usage columns on the left kWh axis.
    /// </summary>
    internal static class DemandAxis
    {
        public static void Apply(params ChartSeries[] demandSeries)
        {
            var rightAxis = new NumericalAxis
            {
                ShowMajorGridLines = false,
                OpposedPosition = true,
                AxisLineStyle = { StrokeWidth = 0 },
                MajorTickStyle = { StrokeWidth = 0 }
            };

            foreach (var series in demandSeries)
            {
                series.YAxis = rightAxis;
            }
        }
    }
}
