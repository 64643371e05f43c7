// Stand-in for SfTextInputLayout of Syncfusion.Core.XForms (paid, not served here): lays out a hint label
// over the leading view and the input view; the hint takes FocusedColor while the input has focus.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    // Theme keys (SfTextInputLayoutHintColor, ...) the app merges into its resources.
    public class SfTextInputLayoutStyles : ResourceDictionary { }

    public enum ContainerType { Filled }

    public enum ViewPosition { Inside }

    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : ContentView
    {
        public static readonly BindableProperty FocusedColorProperty = Create(nameof(FocusedColor), Color.Default, b => b.UpdateHintColor());
        public static readonly BindableProperty UnfocusedColorProperty = Create(nameof(UnfocusedColor), Color.Default, b => b.UpdateHintColor());
        public static readonly BindableProperty HintProperty = Create<string>(nameof(Hint), null);
        public static readonly BindableProperty LeadingViewPositionProperty = Create(nameof(LeadingViewPosition), ViewPosition.Inside);

        View inputView, leadingView;
        readonly Label hintLabel = new Label();
        readonly Grid grid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition() },
            RowDefinitions = { new RowDefinition { Height = GridLength.Auto }, new RowDefinition { Height = GridLength.Auto } }
        };

        static BindableProperty Create<T>(string name, T defaultValue, System.Action<SfTextInputLayout> changed = null) =>
            BindableProperty.Create(name, typeof(T), typeof(SfTextInputLayout), defaultValue,
                propertyChanged: (b, o, n) => changed?.Invoke((SfTextInputLayout)b));

        public SfTextInputLayout()
        {
            // The hint stays in the top row at all times; Syncfusion's layout shows it inside the
            // input area while the input is empty and unfocused.
            hintLabel.SetBinding(Label.TextProperty, new Binding(nameof(Hint), source: this));
            grid.Children.Add(hintLabel, 1, 0);
            Content = grid;
        }

        public View InputView { get => inputView; set => inputView = Place(inputView, value, 1); }
        public View LeadingView { get => leadingView; set => leadingView = Place(leadingView, value, 0); }
        public string Hint { get => (string)GetValue(HintProperty); set => SetValue(HintProperty, value); }
        public Color FocusedColor { get => (Color)GetValue(FocusedColorProperty); set => SetValue(FocusedColorProperty, value); }
        public Color UnfocusedColor { get => (Color)GetValue(UnfocusedColorProperty); set => SetValue(UnfocusedColorProperty, value); }
        /// <summary>
        /// ContainerType and the password toggle are only stored: no filled container is drawn and
        /// no show-password button appears, as they do in Syncfusion's layout.
        /// </summary>
        public ContainerType ContainerType { get; set; }
        public bool EnablePasswordVisibilityToggle { get; set; }

        public ViewPosition LeadingViewPosition
        {
            get => (ViewPosition)GetValue(LeadingViewPositionProperty);
            set => SetValue(LeadingViewPositionProperty, value);
        }

        View Place(View oldView, View newView, int column)
        {
            if (oldView != null)
            {
                grid.Children.Remove(oldView);
                oldView.Focused -= OnFocusChanged;
                oldView.Unfocused -= OnFocusChanged;
            }
            if (newView != null)
            {
                grid.Children.Add(newView, column, 1);
                newView.Focused += OnFocusChanged;
                newView.Unfocused += OnFocusChanged;
            }
            return newView;
        }

        void OnFocusChanged(object sender, FocusEventArgs e) => UpdateHintColor();

        void UpdateHintColor() => hintLabel.TextColor = InputView?.IsFocused == true ? FocusedColor : UnfocusedColor;
    }
}
