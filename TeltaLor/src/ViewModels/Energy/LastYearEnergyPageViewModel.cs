/*
 * Fills an Energy tab from the historical data fetch, choosing the last-year section and its own
 * popup keys.
 */
using System.Threading.Tasks;
using TeltaLor.Display;
using TeltaLor.Domain.Models;
using TeltaLor.Services;

namespace TeltaLor.ViewModels.Energy
{
    /// <summary>
    /// The historical payload's last year, a reading a month.
    /// </summary>
    public class LastYearEnergyPageViewModel : EnergyTabViewModel<HistoricalPayLoad>
    {
        public LastYearEnergyPageViewModel() : this(null)
        {
        }

        public LastYearEnergyPageViewModel(IEnergyDataService energyDataService = null, IDeviceDisplay deviceDisplay = null)
            : base(energyDataService, deviceDisplay)
        {
        }

        public override string DemandAndUsagePopupKey => "EnergyLastYearDemandAndUsagePopup";
        public override string MaxDemandPopupKey => "EnergyLastYearMaxDemandPopup";
        public override string EnergyUsagePopupKey => "EnergyLastYearEnergyUsagePopup";
        public override string EnergyGenerationPopupKey => "EnergyLastYearEnergyGenerationPopup";

        /// <summary>
        /// Same historical fetch as the last-month tab, at user-initiated priority and forced on
        /// refreshes.
        /// </summary>
        protected override Task<HistoricalPayLoad> Fetch(bool forceRefresh) => GetHistoricalData(forceRefresh);

        /// <summary>
        /// A payload without LastYearData yields null, which the base class turns into the empty
        /// view, not an error.
        /// </summary>
        protected override EnergyPage Select(HistoricalPayLoad payload) => payload.LastYearData?.EnergyPage;
    }
}
