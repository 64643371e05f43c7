using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.HCControls
{
    /// <summary>
    /// A card with a small label above its value.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationCard : ContentView
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(InformationCard));
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(InformationCard));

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
    }
}
