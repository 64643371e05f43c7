/*
 * Fills an Energy tab from the historical data fetch, choosing the last-month section and its own
 * popup keys.
 */
using System.Threading.Tasks;
using TeltaLor.Display;
using TeltaLor.Domain.Models;
using TeltaLor.Services;

namespace TeltaLor.ViewModels.Energy
{
    /// <summary>
    /// The historical payload's last month, a reading a day.
    /// </summary>
    public class LastMonthEnergyPageViewModel : EnergyTabViewModel<HistoricalPayLoad>
    {
        public LastMonthEnergyPageViewModel() : this(null)
        {
        }

        public LastMonthEnergyPageViewModel(IEnergyDataService energyDataService = null, IDeviceDisplay deviceDisplay = null)
            : base(energyDataService, deviceDisplay)
        {
        }

        public override string DemandAndUsagePopupKey => "EnergyLastMonthDemandAndUsagePopup";
        public override string MaxDemandPopupKey => "EnergyLastMonthMaxDemandPopup";
        public override string EnergyUsagePopupKey => "EnergyLastMonthEnergyUsagePopup";
        public override string EnergyGenerationPopupKey => "EnergyLastMonthEnergyGenerationPopup";

        /// <summary>
        /// Goes through the shared historical fetch at user-initiated priority, forcing it on
        /// refreshes.
        /// </summary>
        protected override Task<HistoricalPayLoad> Fetch(bool forceRefresh) => GetHistoricalData(forceRefresh);

        /// <summary>
        /// A payload without LastMonthData yields null, which the base class shows as the empty
        /// view rather than an error.
        /// </summary>
        protected override EnergyPage Select(HistoricalPayLoad payload) => payload.LastMonthData?.EnergyPage;
    }
}
