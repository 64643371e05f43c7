using System;
using System.Threading.Tasks;
using TeltaLor.Display;
using TeltaLor.Domain.Models;
using TeltaLor.Services;

namespace TeltaLor.ViewModels.Thermal
{
    /// <summary>
    /// The month to date from the default payload's ThermalPage, updated with each background
    /// sync; a home without thermostats has none and shows the empty view.
    /// </summary>
    public class ThisMonthThermalPageViewModel : ThermalTabViewModel<DefaultPayLoad>
    {
        public ThisMonthThermalPageViewModel() : this(null)
        {
        }

        public ThisMonthThermalPageViewModel(IEnergyDataService energyDataService = null, IDeviceDisplay deviceDisplay = null)
            : base(energyDataService, deviceDisplay)
        {
            EnergyDataService.DefaultData.Subscribe(Update);
        }

        public string IndoorAndOutdoorTempsPopupKey => "ThermalIndoorAndOutdoorTempsPopup";
        public string M2DateOutdoorTempPopupKey => "ThermalM2DateOutdoorTempPopup";
        protected override string HvacPopupKey => "ThermalM2DateHvacPopup";
        protected override string IndoorTempsPopupKey => "ThermalM2DateIndoorTempPopup";

        protected override Task<DefaultPayLoad> Fetch(bool forceRefresh) => GetDefaultPayload(forceRefresh);

        protected override ThermalPage Select(DefaultPayLoad payload) => payload.ThermalPage;
    }
}
