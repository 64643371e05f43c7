using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.HCControls
{
    /// <summary>
    /// A card with a small label above its value, and any custom content below it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationCard : ContentView
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(InformationCard));
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(InformationCard));
        /// <summary>
        /// Moves the given view into the card's inner stack: the old view is removed and the new
        /// one appended at its end. Content must be a Frame wrapping a StackLayout; anything else
        /// throws InvalidCastException.
        /// </summary>
        public static readonly BindableProperty CustomContentProperty = BindableProperty.Create(nameof(CustomContent), typeof(View), typeof(InformationCard),
            propertyChanged: (card, oldView, newView) =>
            {
                var stack = (StackLayout)((Frame)((InformationCard)card).Content).Content;
                if (oldView != null)
                {
                    stack.Children.Remove((View)oldView);
                }
                if (newView != null)
                {
                    stack.Children.Add((View)newView);
                }
            });

        public InformationCard()
        {
            InitializeComponent();
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// A view of the page's own shown under the card's value.
        /// </summary>
        public View CustomContent
        {
            get => (View)GetValue(CustomContentProperty);
            set => SetValue(CustomContentProperty, value);
        }
    }
}
