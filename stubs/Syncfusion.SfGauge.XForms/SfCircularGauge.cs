// Stand-in for the circular gauge of Syncfusion.SfGauge.XForms (paid, not served here): scales, ranges
// and pointers hold their values and share the gauge's BindingContext; pointers are Views so they can be animated.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfGauge.XForms
{
    static class GaugeParts
    {
        public static BindableProperty Property<TOwner, TValue>(string name, TValue defaultValue) =>
            BindableProperty.Create(name, typeof(TValue), typeof(TOwner), defaultValue);

        // A collection whose items join the owner's element tree while they are in it.
        public static ObservableCollection<T> Children<T>(Element owner) where T : Element
        {
            var items = new ObservableCollection<T>();
            items.CollectionChanged += (s, e) =>
            {
                foreach (T gone in e.OldItems ?? new T[0])
                    gone.Parent = null;
                foreach (T item in e.NewItems ?? new T[0])
                    item.Parent = owner;
            };
            return items;
        }

        public static void ShareContext<T>(ObservableCollection<T> items, object context) where T : Element
        {
            foreach (var item in items)
                BindableObject.SetInheritedBindingContext(item, context);
        }
    }

    /// <summary>
    /// Nothing is drawn in this stub. RadiusFactor, the ranges and the pointers only hold values,
    /// whereas the real gauge renders its scales, ranges and pointers from them.
    /// </summary>
    public class SfCircularGauge : View
    {
        TickSettings majorTickStyle;

        public SfCircularGauge()
        {
            Scales = GaugeParts.Children<Scale>(this);
            MajorTickStyle = new TickSettings();
        }

        public double RadiusFactor { get; set; } = 1;
        public ObservableCollection<Scale> Scales { get; }

        public TickSettings MajorTickStyle
        {
            get => majorTickStyle;
            set
            {
                majorTickStyle = value;
                value.Parent = this;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            SetInheritedBindingContext(MajorTickStyle, BindingContext);
            GaugeParts.ShareContext(Scales, BindingContext);
        }
    }

    public class TickSettings : Element
    {
        public static readonly BindableProperty ColorProperty = GaugeParts.Property<TickSettings, Color>(nameof(Color), Color.Default);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    public class Scale : Element
    {
        public Scale()
        {
            Ranges = GaugeParts.Children<Range>(this);
            Pointers = GaugeParts.Children<Pointer>(this);
        }

        public double StartValue { get; set; }
        public double EndValue { get; set; } = 100;
        public ObservableCollection<Range> Ranges { get; }
        public ObservableCollection<Pointer> Pointers { get; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            GaugeParts.ShareContext(Ranges, BindingContext);
            GaugeParts.ShareContext(Pointers, BindingContext);
        }
    }

    public class Range : Element
    {
        public static readonly BindableProperty ColorProperty = GaugeParts.Property<Range, Color>(nameof(Color), Color.Default);

        public double StartValue { get; set; }
        public double EndValue { get; set; }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    public abstract class Pointer : View
    {
        public static readonly BindableProperty ValueProperty = GaugeParts.Property<Pointer, double>(nameof(Value), 0d);
        public static readonly BindableProperty ColorProperty = GaugeParts.Property<Pointer, Color>(nameof(Color), Color.Default);

        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    public class NeedlePointer : Pointer { }

    public class RangePointer : Pointer { }
}
