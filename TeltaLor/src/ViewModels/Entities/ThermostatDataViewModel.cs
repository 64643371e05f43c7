using TeltaLor.Domain.Models;

namespace TeltaLor.ViewModels.Entities
{
    /// <summary>
    /// One thermostat's indoor temperatures and HVAC activity over a Thermal tab's period, formatted
    /// for its cards, with the popup keys of its two section headers.
    /// </summary>
    public class ThermostatDataViewModel : EntityViewModelBase
    {
        public ThermostatDataViewModel(ThermostatData data, string hvacPopupKey, string indoorTempsPopupKey)
        {
            Name = data.Name;
            RunningHours = data.RunningHours.ToString("N1");
            ActivityPercent = data.ActivityPercent.ToString("N1");
            MinIndoorTemperature = data.MinIndoorTemperature.ToString("N1");
            MaxIndoorTemperature = data.MaxIndoorTemperature.ToString("N1");
            HvacPopupKey = hvacPopupKey;
            IndoorTempsPopupKey = indoorTempsPopupKey;
        }

        public string Name { get; }
        public string RunningHours { get; }
        public string ActivityPercent { get; }
        public string MinIndoorTemperature { get; }
        public string MaxIndoorTemperature { get; }
        public string HvacPopupKey { get; }
        public string IndoorTempsPopupKey { get; }
    }
}
