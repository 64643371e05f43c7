// Stand-in for Sharpnado.TaskLoaderView's TaskLoaderView (package not served here): a ContentView
// whose Content is the loader, error, empty or result view, following its notifier's state.
using System.ComponentModel;
using Xamarin.Forms;

namespace Sharpnado.TaskLoaderView
{
    /// <summary>EmptyView and ErrorView take a View or a DataTemplate; XAML content goes to ResultView.</summary>
    [ContentProperty(nameof(ResultView))]
    public class TaskLoaderView : ContentView
    {
        public static readonly BindableProperty TaskLoaderNotifierProperty = Create(nameof(TaskLoaderNotifier), typeof(TaskLoader));
        public static readonly BindableProperty ResultViewProperty = Create(nameof(ResultView), typeof(View));
        public static readonly BindableProperty EmptyViewProperty = Create(nameof(EmptyView), typeof(object));
        public static readonly BindableProperty ErrorViewProperty = Create(nameof(ErrorView), typeof(object));
        public static readonly BindableProperty EmptyStateMessageProperty = Create(nameof(EmptyStateMessage), typeof(string));
        public static readonly BindableProperty RetryButtonTextProperty = Create(nameof(RetryButtonText), typeof(string));
        public static readonly BindableProperty AccentColorProperty = Create(nameof(AccentColor), typeof(Color));
        public static readonly BindableProperty TextColorProperty = Create(nameof(TextColor), typeof(Color));
        public static readonly BindableProperty FontFamilyProperty = Create(nameof(FontFamily), typeof(string));
        public static readonly BindableProperty ErrorImageConverterProperty = Create(nameof(ErrorImageConverter), typeof(IValueConverter));

        View loaderView, errorView, emptyView;
        TaskLoader subscribed;

        public TaskLoader TaskLoaderNotifier { get => (TaskLoader)GetValue(TaskLoaderNotifierProperty); set => SetValue(TaskLoaderNotifierProperty, value); }
        public View ResultView { get => (View)GetValue(ResultViewProperty); set => SetValue(ResultViewProperty, value); }
        public object EmptyView { get => GetValue(EmptyViewProperty); set => SetValue(EmptyViewProperty, value); }
        public object ErrorView { get => GetValue(ErrorViewProperty); set => SetValue(ErrorViewProperty, value); }
        public string EmptyStateMessage { get => (string)GetValue(EmptyStateMessageProperty); set => SetValue(EmptyStateMessageProperty, value); }
        public string RetryButtonText { get => (string)GetValue(RetryButtonTextProperty); set => SetValue(RetryButtonTextProperty, value); }
        public Color AccentColor { get => (Color)GetValue(AccentColorProperty); set => SetValue(AccentColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public IValueConverter ErrorImageConverter { get => (IValueConverter)GetValue(ErrorImageConverterProperty); set => SetValue(ErrorImageConverterProperty, value); }

        static BindableProperty Create(string name, System.Type type)
        {
            return BindableProperty.Create(name, type, typeof(TaskLoaderView), propertyChanged: (view, oldValue, newValue) => ((TaskLoaderView)view).OnChanged());
        }

        void OnChanged()
        {
            if (subscribed != TaskLoaderNotifier)
            {
                if (subscribed != null)
                {
                    subscribed.PropertyChanged -= OnNotifierPropertyChanged;
                }

                subscribed = TaskLoaderNotifier;
                if (subscribed != null)
                {
                    subscribed.PropertyChanged += OnNotifierPropertyChanged;
                }
            }

            errorView = emptyView = loaderView = null;
            UpdateContent();
        }

        void OnNotifierPropertyChanged(object sender, PropertyChangedEventArgs e) => UpdateContent();

        void UpdateContent()
        {
            var notifier = TaskLoaderNotifier;
            View next = null;
            if (notifier?.ShowLoader == true)
            {
                next = loaderView ??= new ActivityIndicator { IsRunning = true, Color = AccentColor, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            }
            else if (notifier?.ShowError == true)
            {
                // The default error view here is only a label with the error message, and
                // RetryButtonText and ErrorImageConverter are never read. The library's default
                // error view also shows an error image and a retry button that reloads the task.
                next = errorView ??= MakeView(ErrorView) ?? MakeLabel(new Binding("Error.Message", source: notifier));
            }
            else if (notifier?.ShowEmptyState == true)
            {
                next = emptyView ??= MakeView(EmptyView) ?? MakeLabel(new Binding(nameof(EmptyStateMessage), source: this));
            }
            else if (notifier?.ShowResult == true)
            {
                next = ResultView;
            }

            if (next != null && next != ResultView)
            {
                next.IsVisible = true;
            }

            if (Content != next)
            {
                Content = next;
            }
        }

        static View MakeView(object source) => source is DataTemplate template ? (View)template.CreateContent() : source as View;

        Label MakeLabel(BindingBase text)
        {
            var label = new Label { TextColor = TextColor, FontFamily = FontFamily, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, text);
            return label;
        }
    }
}
