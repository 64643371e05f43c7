// Stand-in for Syncfusion.SfPopupLayout.XForms (Syncfusion, paid, not served here): a popup whose
// view is built from its PopupView's templates when shown.
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public enum AppearanceMode { OneButton, TwoButton }

    public enum AutoSizeMode { None, Both }

    public class SfPopupLayoutStyles : ResourceDictionary { }

    public class PopupStyle : BindableObject
    {
        public static readonly BindableProperty AcceptButtonBackgroundColorProperty = ColorProperty(nameof(AcceptButtonBackgroundColor));
        public static readonly BindableProperty AcceptButtonTextColorProperty = ColorProperty(nameof(AcceptButtonTextColor));
        public static readonly BindableProperty DeclineButtonBackgroundColorProperty = ColorProperty(nameof(DeclineButtonBackgroundColor));
        public static readonly BindableProperty DeclineButtonTextColorProperty = ColorProperty(nameof(DeclineButtonTextColor));
        public static readonly BindableProperty FooterBackgroundColorProperty = ColorProperty(nameof(FooterBackgroundColor));

        public Color AcceptButtonBackgroundColor { get => (Color)GetValue(AcceptButtonBackgroundColorProperty); set => SetValue(AcceptButtonBackgroundColorProperty, value); }
        public Color AcceptButtonTextColor { get => (Color)GetValue(AcceptButtonTextColorProperty); set => SetValue(AcceptButtonTextColorProperty, value); }
        public Color DeclineButtonBackgroundColor { get => (Color)GetValue(DeclineButtonBackgroundColorProperty); set => SetValue(DeclineButtonBackgroundColorProperty, value); }
        public Color DeclineButtonTextColor { get => (Color)GetValue(DeclineButtonTextColorProperty); set => SetValue(DeclineButtonTextColorProperty, value); }
        public Color FooterBackgroundColor { get => (Color)GetValue(FooterBackgroundColorProperty); set => SetValue(FooterBackgroundColorProperty, value); }
        public Color BorderColor { get; set; }

        private static BindableProperty ColorProperty(string name) => BindableProperty.Create(name, typeof(Color), typeof(PopupStyle), Color.Default);
    }

    // The popup's view: on Show its Content becomes the header, the content and the footer buttons.
    public class PopupView : ContentView
    {
        public static readonly BindableProperty HeaderTitleProperty = BindableProperty.Create(nameof(HeaderTitle), typeof(string), typeof(PopupView));
        public static readonly BindableProperty AcceptCommandProperty = BindableProperty.Create(nameof(AcceptCommand), typeof(ICommand), typeof(PopupView));
        public static readonly BindableProperty DeclineCommandProperty = BindableProperty.Create(nameof(DeclineCommand), typeof(ICommand), typeof(PopupView));

        public string HeaderTitle { get => (string)GetValue(HeaderTitleProperty); set => SetValue(HeaderTitleProperty, value); }
        public bool ShowHeader { get; set; } = true;
        public string AcceptButtonText { get; set; } = "ACCEPT";
        public string DeclineButtonText { get; set; } = "DECLINE";
        public ICommand AcceptCommand { get => (ICommand)GetValue(AcceptCommandProperty); set => SetValue(AcceptCommandProperty, value); }
        public ICommand DeclineCommand { get => (ICommand)GetValue(DeclineCommandProperty); set => SetValue(DeclineCommandProperty, value); }
        public DataTemplate ContentTemplate { get; set; }
        public AppearanceMode AppearanceMode { get; set; }
        /// <summary>
        /// AutoSizeMode is only stored in this stub. The real popup sizes itself to its content by
        /// it.
        /// </summary>
        public AutoSizeMode AutoSizeMode { get; set; }
        public PopupStyle PopupStyle { get; set; } = new PopupStyle();

        internal void Build()
        {
            var stack = new StackLayout();
            if (ShowHeader)
            {
                var title = new Label();
                title.SetBinding(Label.TextProperty, new Binding(nameof(HeaderTitle), source: this));
                stack.Children.Add(title);
            }
            if (ContentTemplate != null)
            {
                stack.Children.Add((View)ContentTemplate.CreateContent());
            }
            var footer = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End };
            if (AppearanceMode == AppearanceMode.TwoButton)
            {
                footer.Children.Add(FooterButton(DeclineButtonText, () => DeclineCommand));
            }
            footer.Children.Add(FooterButton(AcceptButtonText, () => AcceptCommand));
            stack.Children.Add(footer);
            Content = stack;
        }

        // A footer button runs its command (when it can execute) and closes the popup.
        private Button FooterButton(string text, System.Func<ICommand> command)
        {
            var button = new Button { Text = text };
            button.Clicked += (s, e) =>
            {
                if (command()?.CanExecute(null) == false)
                {
                    return;
                }
                command()?.Execute(null);
                ((SfPopupLayout)Parent).Dismiss();
            };
            return button;
        }
    }

    // Holds the page content (Content) and a PopupView; open popups are listed in OpenPopups.
    public class SfPopupLayout : ContentView
    {
        private static readonly List<SfPopupLayout> openPopups = new List<SfPopupLayout>();
        private PopupView popupView;

        public SfPopupLayout()
        {
            PopupView = new PopupView();
        }

        public event System.EventHandler<Syncfusion.XForms.Core.CancelEventArgs> Closing;

        public static IReadOnlyList<SfPopupLayout> OpenPopups => openPopups;

        public PopupView PopupView
        {
            get => popupView;
            set
            {
                popupView = value;
                popupView.Parent = this;
                SetInheritedBindingContext(popupView, BindingContext);
            }
        }

        /// <summary>
        /// StaysOpen is only stored in this stub. The real popup closes on a touch outside it
        /// unless StaysOpen is true.
        /// </summary>
        public bool StaysOpen { get; set; }
        public bool IsOpen { get; private set; }

        /// <summary>
        /// isFullScreen is ignored in this stub. The real popup fills the screen when it is true.
        /// </summary>
        public void Show(bool isFullScreen = false)
        {
            PopupView.Build();
            if (!IsOpen)
            {
                IsOpen = true;
                openPopups.Add(this);
            }
        }

        public void Dismiss()
        {
            if (!IsOpen)
            {
                return;
            }
            var args = new Syncfusion.XForms.Core.CancelEventArgs();
            Closing?.Invoke(this, args);
            if (args.Cancel)
            {
                return;
            }
            IsOpen = false;
            openPopups.Remove(this);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            SetInheritedBindingContext(PopupView, BindingContext);
        }
    }
}
