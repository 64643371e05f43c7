/*
 * Feeds the Thermal page's last month tab. It fetches the historical payload and picks out its
 * last month ThermalPage. The two public keys name this tab's chart popups, and the two protected
 * keys go to each thermostat's cards.
 */
using System.Threading.Tasks;
using TeltaLor.Display;
using TeltaLor.Domain.Models;
using TeltaLor.Services;

namespace TeltaLor.ViewModels.Thermal
{
    /// <summary>
    /// The historical payload's last month, a reading a day.
    /// </summary>
    public class LastMonthThermalPageViewModel : ThermalTabViewModel<HistoricalPayLoad>
    {
        public LastMonthThermalPageViewModel() : this(null)
        {
        }

        public LastMonthThermalPageViewModel(IEnergyDataService energyDataService = null, IDeviceDisplay deviceDisplay = null)
            : base(energyDataService, deviceDisplay)
        {
        }

        public string TempsAndHvacActivityPopupKey => "ThermalLastMonthTempsAndHvacActivityPopup";
        public string OutdoorTempsPopupKey => "ThermalLastMonthOutsideTempsPopup";
        protected override string HvacPopupKey => "ThermalLastMonthHvacActivityPopup";
        protected override string IndoorTempsPopupKey => "ThermalLastMonthIndoorTempsPopup";

        protected override Task<HistoricalPayLoad> Fetch(bool forceRefresh) => GetHistoricalData(forceRefresh);

        /// <summary>
        /// Historical data without a last month entry gives a null page.
        /// </summary>
        protected override ThermalPage Select(HistoricalPayLoad payload) => payload.LastMonthData?.ThermalPage;
    }
}
