/*
 * Feeds the Thermal page's last year tab. It fetches the historical payload and picks out its last
 * year ThermalPage. The two public keys name this tab's chart popups, and the two protected keys
 * go to each thermostat's cards.
 */
using System.Threading.Tasks;
using TeltaLor.Display;
using TeltaLor.Domain.Models;
using TeltaLor.Services;

namespace TeltaLor.ViewModels.Thermal
{
    /// <summary>
    /// The historical payload's last year, a reading a month.
    /// </summary>
    public class LastYearThermalPageViewModel : ThermalTabViewModel<HistoricalPayLoad>
    {
        public LastYearThermalPageViewModel() : this(null)
        {
        }

        public LastYearThermalPageViewModel(IEnergyDataService energyDataService = null, IDeviceDisplay deviceDisplay = null)
            : base(energyDataService, deviceDisplay)
        {
        }

        public string TempsAndHvacActivityPopupKey => "ThermalLastYearTempsAndHvacActivityPopup";
        public string OutdoorTempsPopupKey => "ThermalLastYearOutsideTempsPopup";
        protected override string HvacPopupKey => "ThermalLastYearHvacActivityPopup";
        protected override string IndoorTempsPopupKey => "ThermalLastYearIndoorTempsPopup";

        protected override Task<HistoricalPayLoad> Fetch(bool forceRefresh) => GetHistoricalData(forceRefresh);

        /// <summary>
        /// Historical data without a last year entry gives a null page.
        /// </summary>
        protected override ThermalPage Select(HistoricalPayLoad payload) => payload.LastYearData?.ThermalPage;
    }
}
