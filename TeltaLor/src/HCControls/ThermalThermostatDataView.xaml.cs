using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.HCControls
{
    /// <summary>
    /// One thermostat's HVAC activity and indoor temperatures over the month to date (the Thermal
    /// page's this month tab); its binding context is a ThermostatDataViewModel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThermalThermostatDataView : ContentView
    {
        public ThermalThermostatDataView()
        {
            InitializeComponent();
        }
    }
}
