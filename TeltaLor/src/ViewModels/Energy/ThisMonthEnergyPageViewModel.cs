/*
 * Fills the month-to-date Energy tab from the default payload, both on load and whenever the
 * energy service pushes a new one.
 */
using System;
using System.Threading.Tasks;
using TeltaLor.Display;
using TeltaLor.Domain.Models;
using TeltaLor.Services;

namespace TeltaLor.ViewModels.Energy
{
    /// <summary>
    /// The month to date from the default payload's EnergyPage, updated with each background sync.
    /// </summary>
    public class ThisMonthEnergyPageViewModel : EnergyTabViewModel<DefaultPayLoad>
    {
        public ThisMonthEnergyPageViewModel() : this(null)
        {
        }

        public ThisMonthEnergyPageViewModel(IEnergyDataService energyDataService = null, IDeviceDisplay deviceDisplay = null)
            : base(energyDataService, deviceDisplay)
        {
            // Each pushed payload goes to Update, which ignores null or failed payloads and
            // hydrates successful ones on the main thread.
            EnergyDataService.DefaultData.Subscribe(Update);
        }

        public override string DemandAndUsagePopupKey => "EnergyDemandAndUsagePopup";
        public override string MaxDemandPopupKey => "EnergyThisMonthMonthToDateDemandPopup";
        public override string EnergyUsagePopupKey => "EnergyThisMonthMonthToDateUsagePopup";
        public override string EnergyGenerationPopupKey => "EnergyThisMonthMonthToDateSolarPopup";

        protected override Task<DefaultPayLoad> Fetch(bool forceRefresh) => GetDefaultPayload(forceRefresh);

        /// <summary>
        /// No null check is needed here: Initialize skips Select for a null payload, and Update
        /// calls it only when Success is true.
        /// </summary>
        protected override EnergyPage Select(DefaultPayLoad payload) => payload.EnergyPage;
    }
}
