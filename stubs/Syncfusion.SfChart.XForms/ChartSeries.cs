// Stand-in for Syncfusion.SfChart.XForms series (paid, not served here): Points holds the (x, y) of
// each ItemsSource item, a ChartDataPoint (its XValue/YValue).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartDataPoint
    {
        public ChartDataPoint(object xValue, double yValue)
        {
            XValue = xValue;
            YValue = yValue;
        }

        public object XValue { get; set; }
        public double YValue { get; set; }
    }

    public abstract class ChartSeries : Element
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable),
            typeof(ChartSeries), null, propertyChanged: (b, o, n) => ((ChartSeries)b).OnItemsSourceChanged(o, n));

        IReadOnlyList<(object X, double Y)> points = Array.Empty<(object, double)>();
        ChartAxis yAxis;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        /// <summary>
        /// Only stored: changes to an item's properties never refresh Points, which Syncfusion's
        /// series does when this is true.
        /// </summary>
        public bool ListenPropertyChange { get; set; }
        public string Label { get; set; }
        public Color Color { get; set; } = Color.Default;
        public bool IsVisibleOnLegend { get; set; }
        public ChartAxis YAxis { get => yAxis; set => yAxis = ChartAxis.Adopt(value, this); }
        public IReadOnlyList<(object X, double Y)> Points => points;

        void OnItemsSourceChanged(object oldItems, object newItems)
        {
            if (oldItems is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newItems is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnCollectionChanged;
            Refresh();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        void Refresh()
        {
            var read = new List<(object X, double Y)>();
            foreach (var item in ItemsSource ?? Array.Empty<object>())
            {
                // Items must be ChartDataPoints, or the cast throws; Syncfusion's series can also
                // bind other items through XBindingPath and YBindingPath.
                var point = (ChartDataPoint)item;
                read.Add((point.XValue, point.YValue));
            }
            points = read;
            OnPropertyChanged(nameof(Points));
        }
    }

    public class LineSeries : ChartSeries { }

    public class FastLineSeries : ChartSeries { }

    public class StackingColumnSeries : ChartSeries { }
}
