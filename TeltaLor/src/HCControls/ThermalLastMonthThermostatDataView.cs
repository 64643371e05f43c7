using TeltaLor.Resources;

namespace TeltaLor.HCControls
{
    /// <summary>
    /// The same cards for last month or last year, under period-free section titles.
    /// </summary>
    public class ThermalLastMonthThermostatDataView : ThermalThermostatDataView
    {
        public ThermalLastMonthThermostatDataView()
        {
            HvacSectionHeader.Text = AppResource.HvacActivity;
            IndoorTempsSectionHeader.Text = AppResource.IndoorTemps;
        }
    }
}
