// Stand-in for Syncfusion.SfTabView.XForms (Syncfusion, paid, not served here): tabs whose
// selected item's content is the view's content.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public enum TabDisplayMode { Text, Image, ImageWithText, NoHeader }

    public enum TabHeaderPosition { Top, Bottom }

    public class SelectionIndicatorSettings
    {
        public Color Color { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class SfTabItem : BindableObject
    {
        private View content;

        public static readonly BindableProperty FontIconFontColorProperty = BindableProperty.Create(nameof(FontIconFontColor), typeof(Color), typeof(SfTabItem), Color.Default);
        public static readonly BindableProperty SelectionColorProperty = BindableProperty.Create(nameof(SelectionColor), typeof(Color), typeof(SfTabItem), Color.Default);
        public static readonly BindableProperty TitleFontColorProperty = BindableProperty.Create(nameof(TitleFontColor), typeof(Color), typeof(SfTabItem), Color.Default);

        public string Title { get; set; }
        public View Content
        {
            get => content;
            set
            {
                content = value;
                OnPropertyChanged();
            }
        }
        public string IconFont { get; set; }
        public string FontIconFontFamily { get; set; }
        public Color FontIconFontColor { get => (Color)GetValue(FontIconFontColorProperty); set => SetValue(FontIconFontColorProperty, value); }
        public Color SelectionColor { get => (Color)GetValue(SelectionColorProperty); set => SetValue(SelectionColorProperty, value); }
        public Color TitleFontColor { get => (Color)GetValue(TitleFontColorProperty); set => SetValue(TitleFontColorProperty, value); }
    }

    [ContentProperty(nameof(Items))]
    public class SfTabView : ContentView
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfTabView)b).ShowSelected());
        public static readonly BindableProperty DisplayModeProperty = BindableProperty.Create(nameof(DisplayMode), typeof(TabDisplayMode), typeof(SfTabView), TabDisplayMode.Text);
        public static readonly BindableProperty VisibleHeaderCountProperty = BindableProperty.Create(nameof(VisibleHeaderCount), typeof(double), typeof(SfTabView), -1d);
        public static readonly BindableProperty SelectionIndicatorSettingsProperty = BindableProperty.Create(nameof(SelectionIndicatorSettings), typeof(SelectionIndicatorSettings), typeof(SfTabView));

        public SfTabView()
        {
            Items.CollectionChanged += OnItemsChanged;
        }

        public ObservableCollection<SfTabItem> Items { get; } = new ObservableCollection<SfTabItem>();

        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public TabDisplayMode DisplayMode { get => (TabDisplayMode)GetValue(DisplayModeProperty); set => SetValue(DisplayModeProperty, value); }
        public double VisibleHeaderCount { get => (double)GetValue(VisibleHeaderCountProperty); set => SetValue(VisibleHeaderCountProperty, value); }
        public SelectionIndicatorSettings SelectionIndicatorSettings { get => (SelectionIndicatorSettings)GetValue(SelectionIndicatorSettingsProperty); set => SetValue(SelectionIndicatorSettingsProperty, value); }
        /// <summary>
        /// TabHeaderPosition, DisplayMode, VisibleHeaderCount and the indicator settings only hold
        /// values. No tab headers are built here, unlike the real tab view, which draws a header
        /// strip from them.
        /// </summary>
        public TabHeaderPosition TabHeaderPosition { get; set; }
        /// <summary>
        /// EnableSwiping is only stored in this stub. The real tab view changes tabs on a swipe
        /// when it is true.
        /// </summary>
        public bool EnableSwiping { get; set; } = true;

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (SfTabItem item in e.NewItems ?? new SfTabItem[0])
            {
                item.PropertyChanged += OnItemPropertyChanged;
            }
            ShowSelected();
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SfTabItem.Content))
            {
                ShowSelected();
            }
        }

        private void ShowSelected() => Content = SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex].Content : null;
    }
}
