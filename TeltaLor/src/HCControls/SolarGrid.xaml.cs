using TeltaLor.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.HCControls
{
    /// <summary>
    /// The home's energy (kWh) split into what came from solar and from the grid: a bar sized by
    /// the two shares and a card for each part and the total.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolarGrid : ContentView
    {
        public static readonly BindableProperty EnergyFromGridProperty = Create(nameof(EnergyFromGrid));
        public static readonly BindableProperty EnergyFromSolarProperty = Create(nameof(EnergyFromSolar));
        public static readonly BindableProperty TotalHomeEnergyProperty = Create(nameof(TotalHomeEnergy));

        public SolarGrid()
        {
            InitializeComponent();
            Update();
        }

        public double EnergyFromGrid
        {
            get => (double)GetValue(EnergyFromGridProperty);
            set => SetValue(EnergyFromGridProperty, value);
        }

        public double EnergyFromSolar
        {
            get => (double)GetValue(EnergyFromSolarProperty);
            set => SetValue(EnergyFromSolarProperty, value);
        }

        public double TotalHomeEnergy
        {
            get => (double)GetValue(TotalHomeEnergyProperty);
            set => SetValue(TotalHomeEnergyProperty, value);
        }

        static BindableProperty Create(string name) =>
            BindableProperty.Create(name, typeof(double), typeof(SolarGrid), 0d, propertyChanged: (b, o, n) => ((SolarGrid)b).Update());

        void Update()
        {
            // With nothing used yet both parts share the bar equally.
            var empty = EnergyFromSolar + EnergyFromGrid <= 0;
            Bar.ColumnDefinitions[0].Width = new GridLength(empty ? 1 : EnergyFromSolar, GridUnitType.Star);
            Bar.ColumnDefinitions[1].Width = new GridLength(empty ? 1 : EnergyFromGrid, GridUnitType.Star);
            SolarCard.Value = $"{EnergyFromSolar:N1} {AppResource.Kwh}";
            GridCard.Value = $"{EnergyFromGrid:N1} {AppResource.Kwh}";
            TotalCard.Value = $"{TotalHomeEnergy:N1} {AppResource.Kwh}";
        }
    }
}
