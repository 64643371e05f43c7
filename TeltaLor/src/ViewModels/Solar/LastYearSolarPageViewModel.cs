/*
 * Feeds the Solar page's last year tab. It fetches the historical payload and picks out its last
 * year SolarPage, and the base tab turns that page into chart series and totals. The four keys
 * name this tab's information popups.
 */
using System.Threading.Tasks;
using TeltaLor.Display;
using TeltaLor.Domain.Models;
using TeltaLor.Services;

namespace TeltaLor.ViewModels.Solar
{
    /// <summary>
    /// The historical payload's last year, a reading a month.
    /// </summary>
    public class LastYearSolarPageViewModel : SolarTabViewModel<HistoricalPayLoad>
    {
        public LastYearSolarPageViewModel() : this(null)
        {
        }

        public LastYearSolarPageViewModel(IEnergyDataService energyDataService = null, IDeviceDisplay deviceDisplay = null)
            : base(energyDataService, deviceDisplay)
        {
        }

        public override string OnOffPeakSolarPopupKey => "SolarLastYearOnOffPeakSolarPopup";
        public override string DistributionPopupKey => "SolarLastYearDistributionPopup";
        public override string TotalSolarPopupKey => "SolarLastYearTotalSolarPopup";
        public override string SolarGenerationPopupKey => "SolarLastYearSolarGenerationPopup";

        protected override Task<HistoricalPayLoad> Fetch(bool forceRefresh) => GetHistoricalData(forceRefresh);

        /// <summary>
        /// Historical data without a last year entry gives a null page.
        /// </summary>
        protected override SolarPage Select(HistoricalPayLoad payload) => payload.LastYearData?.SolarPage;
    }
}
