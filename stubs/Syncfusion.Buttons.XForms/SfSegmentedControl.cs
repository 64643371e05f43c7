// Stand-in for SfSegmentedControl of Syncfusion.Buttons.XForms (paid, not served here): one segment per
// ItemsSource item; Select does what a tap on a segment does (SelectedIndex flows back through TwoWay).
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum SegmentDisplayMode { Text }

    public enum SelectionIndicatorPosition { Fill }

    public class SelectionIndicatorSettings : Element
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(SelectionIndicatorSettings), Color.Default);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public SelectionIndicatorPosition Position { get; set; }
    }

    public class SfSegmentedControl : View
    {
        public static readonly BindableProperty ItemsSourceProperty = Create<IEnumerable>(nameof(ItemsSource), null);
        public static readonly BindableProperty SelectedIndexProperty = Create(nameof(SelectedIndex), -1, BindingMode.TwoWay);
        public static readonly BindableProperty BorderColorProperty = Create(nameof(BorderColor), Color.Default);

        SelectionIndicatorSettings selectionIndicatorSettings;

        static BindableProperty Create<T>(string name, T defaultValue, BindingMode mode = BindingMode.OneWay) =>
            BindableProperty.Create(name, typeof(T), typeof(SfSegmentedControl), defaultValue, mode);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        /// <summary>
        /// These display settings are only stored and nothing reads them, whereas Syncfusion's
        /// control uses them to size, draw and scroll its segments.
        /// </summary>
        public int VisibleSegmentsCount { get; set; }
        public SegmentDisplayMode DisplayMode { get; set; }
        public Color FontColor { get; set; } = Color.Default;
        public bool AutoScrollSelectedItem { get; set; }
        public ScrollToPosition ScrollToPosition { get; set; }

        public SelectionIndicatorSettings SelectionIndicatorSettings
        {
            get => selectionIndicatorSettings;
            set
            {
                selectionIndicatorSettings = value;
                value.Parent = this;
            }
        }

        // A tap on the segment at index; taps outside the items do nothing.
        public void Select(int index)
        {
            if (index >= 0 && index < (ItemsSource?.Cast<object>().Count() ?? 0))
                SelectedIndex = index;
        }
    }
}
