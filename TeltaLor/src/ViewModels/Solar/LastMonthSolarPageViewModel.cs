/*
 * Feeds the Solar page's last month tab. It fetches the historical payload and picks out its last
 * month SolarPage, and the base tab turns that page into chart series and totals. The four keys
 * name this tab's information popups.
 */
using System.Threading.Tasks;
using TeltaLor.Display;
using TeltaLor.Domain.Models;
using TeltaLor.Services;

namespace TeltaLor.ViewModels.Solar
{
    /// <summary>
    /// The historical payload's last month, a reading a day.
    /// </summary>
    public class LastMonthSolarPageViewModel : SolarTabViewModel<HistoricalPayLoad>
    {
        public LastMonthSolarPageViewModel() : this(null)
        {
        }

        public LastMonthSolarPageViewModel(IEnergyDataService energyDataService = null, IDeviceDisplay deviceDisplay = null)
            : base(energyDataService, deviceDisplay)
        {
        }

        public override string OnOffPeakSolarPopupKey => "SolarLastMonthOnOffPeakSolarPopup";
        public override string DistributionPopupKey => "SolarLastMonthDistributionPopup";
        public override string TotalSolarPopupKey => "SolarLastMonthTotalSolarPopup";
        public override string SolarGenerationPopupKey => "SolarLastMonthSolarGenerationPopup";

        protected override Task<HistoricalPayLoad> Fetch(bool forceRefresh) => GetHistoricalData(forceRefresh);

        /// <summary>
        /// Historical data without a last month entry gives a null page.
        /// </summary>
        protected override SolarPage Select(HistoricalPayLoad payload) => payload.LastMonthData?.SolarPage;
    }
}
