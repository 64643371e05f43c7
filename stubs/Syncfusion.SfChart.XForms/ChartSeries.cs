// Stand-in for Syncfusion.SfChart.XForms series (paid, not served here): Points holds the (x, y) read
// from each ItemsSource item through XBindingPath/YBindingPath (ChartDataPoint's XValue/YValue by default).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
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

        readonly List<INotifyPropertyChanged> watchedItems = new List<INotifyPropertyChanged>();
        IReadOnlyList<(object X, double Y)> points = Array.Empty<(object, double)>();
        string xBindingPath, yBindingPath;
        bool listenPropertyChange;
        ChartAxis yAxis;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string XBindingPath { get => xBindingPath; set { xBindingPath = value; Refresh(); } }
        public string YBindingPath { get => yBindingPath; set { yBindingPath = value; Refresh(); } }
        public bool ListenPropertyChange { get => listenPropertyChange; set { listenPropertyChange = value; Refresh(); } }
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

        void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e) => Refresh();

        void Refresh()
        {
            foreach (var item in watchedItems)
                item.PropertyChanged -= OnItemPropertyChanged;
            watchedItems.Clear();

            var read = new List<(object X, double Y)>();
            foreach (var item in ItemsSource ?? Array.Empty<object>())
            {
                var y = Read(item, YBindingPath ?? nameof(ChartDataPoint.YValue));
                read.Add((Read(item, XBindingPath ?? nameof(ChartDataPoint.XValue)),
                    y == null ? double.NaN : Convert.ToDouble(y, CultureInfo.InvariantCulture)));
                if (ListenPropertyChange && item is INotifyPropertyChanged observable)
                {
                    observable.PropertyChanged += OnItemPropertyChanged;
                    watchedItems.Add(observable);
                }
            }
            points = read;
            OnPropertyChanged(nameof(Points));
        }

        static object Read(object item, string path)
        {
            foreach (var name in path.Split('.', StringSplitOptions.RemoveEmptyEntries))
                item = item?.GetType().GetProperty(name)?.GetValue(item);
            return item;
        }
    }

    public class LineSeries : ChartSeries { }

    public class FastLineSeries : ChartSeries { }

    public class StackingColumnSeries : ChartSeries { }
}
