// Stand-in for Syncfusion.SfChart.XForms (paid, not served here): the chart holds its series, axes and
// legend and works out each series' points from its ItemsSource; nothing is drawn.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    [ContentProperty(nameof(Series))]
    public class SfChart : View
    {
        public static readonly BindableProperty SeriesProperty = BindableProperty.Create(nameof(Series), typeof(ChartSeriesCollection),
            typeof(SfChart), null, defaultValueCreator: b => new ChartSeriesCollection(),
            propertyChanged: (b, o, n) => ((SfChart)b).OnSeriesChanged((ChartSeriesCollection)o, (ChartSeriesCollection)n));
        /// <summary>
        /// The color model is only stored and series colors are never taken from it, while
        /// Syncfusion's chart colors its series from the palette or CustomBrushes.
        /// </summary>
        public static readonly BindableProperty ColorModelProperty =
            BindableProperty.Create(nameof(ColorModel), typeof(ChartColorModel), typeof(SfChart), null);

        List<ChartSeries> attached = new List<ChartSeries>();
        ChartAxis primaryAxis, secondaryAxis;

        public SfChart() => OnSeriesChanged(null, Series);

        public ChartSeriesCollection Series { get => (ChartSeriesCollection)GetValue(SeriesProperty); set => SetValue(SeriesProperty, value); }
        public ChartColorModel ColorModel { get => (ChartColorModel)GetValue(ColorModelProperty); set => SetValue(ColorModelProperty, value); }
        public ObservableCollection<ChartBehavior> ChartBehaviors { get; } = new ObservableCollection<ChartBehavior>();
        public ChartLegend Legend { get; set; }
        public ChartAxis PrimaryAxis { get => primaryAxis; set => primaryAxis = ChartAxis.Adopt(value, this); }
        public ChartAxis SecondaryAxis { get => secondaryAxis; set => secondaryAxis = ChartAxis.Adopt(value, this); }

        void OnSeriesChanged(ChartSeriesCollection oldSeries, ChartSeriesCollection newSeries)
        {
            if (oldSeries != null)
                oldSeries.CollectionChanged -= OnSeriesCollectionChanged;
            if (newSeries != null)
                newSeries.CollectionChanged += OnSeriesCollectionChanged;
            OnSeriesCollectionChanged(null, null);
        }

        // Series leave and join the chart's element tree, so they get its BindingContext and resources.
        void OnSeriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var current = Series?.ToList() ?? new List<ChartSeries>();
            foreach (var gone in attached.Except(current))
                gone.Parent = null;
            foreach (var series in current)
                series.Parent = this;
            attached = current;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var series in attached)
                SetInheritedBindingContext(series, BindingContext);
        }
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries> { }

    public enum ChartColorPalette { Custom }

    public class ChartColorModel
    {
        public ChartColorPalette Palette { get; set; }
        public IList<Color> CustomBrushes { get; set; } = new List<Color>();
    }

    public abstract class ChartBehavior { }

    /// <summary>
    /// An empty behavior: no zooming or panning happens, unlike Syncfusion's chart with this
    /// behavior added.
    /// </summary>
    public class ChartZoomPanBehavior : ChartBehavior { }

    public enum ChartLegendOverflowMode { Scroll, Wrap, None }

    public class ChartLegend
    {
        /// <summary>
        /// Only stored; Syncfusion's chart uses it to scroll or wrap legend items that don't fit.
        /// </summary>
        public ChartLegendOverflowMode OverflowMode { get; set; }
    }

    public abstract class ChartAxis : Element
    {
        ChartAxisTitle title;

        public ChartAxisLabelStyle LabelStyle { get; set; } = new ChartAxisLabelStyle();
        public ChartAxisTitle Title { get => title; set => title = Adopt(value, this); }
        public bool ShowMajorGridLines { get; set; } = true;
        public bool OpposedPosition { get; set; }
        public ChartLineStyle AxisLineStyle { get; } = new ChartLineStyle();
        public ChartLineStyle MajorTickStyle { get; } = new ChartLineStyle();

        // Parts join their owner's element tree, so their DynamicResource values resolve.
        internal static T Adopt<T>(T part, Element owner) where T : Element
        {
            if (part != null && part.Parent == null)
                part.Parent = owner;
            return part;
        }
    }

    public class DateTimeAxis : ChartAxis { }

    public class NumericalAxis : ChartAxis
    {
        // Null lets the range follow the data.
        public double? Minimum { get; set; }
    }

    public class ChartAxisLabelStyle
    {
        /// <summary>
        /// Only stored; Syncfusion's axis formats its labels with it.
        /// </summary>
        public string LabelFormat { get; set; }
    }

    public class ChartLineStyle
    {
        public double StrokeWidth { get; set; } = 1;
    }

    public class ChartAxisTitle : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ChartAxisTitle));
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ChartAxisTitle), Color.Default);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Thickness Margin { get; set; }
    }
}
