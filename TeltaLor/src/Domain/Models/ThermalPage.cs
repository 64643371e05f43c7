using System;

namespace TeltaLor.Domain.Models
{
    /// <summary>
    /// Outside temperatures (°F) over a period and, per thermostat, indoor temperatures and HVAC
    /// running hours.
    /// </summary>
    public class ThermalPage
    {
        public string[][] PopupText { get; set; }
        /// <summary>
        /// Each outside reading has a low and a high for its Date, unlike the single indoor value
        /// per thermostat reading.
        /// </summary>
        public TemperatureReading[] OutsideTemperatures { get; set; }
        public double MinOutsideTemperature { get; set; }
        public double MaxOutsideTemperature { get; set; }
        public ThermostatData[] ThermostatDatas { get; set; }
    }

    public class TemperatureReading
    {
        public DateTime Date { get; set; }
        public double MinTemperature { get; set; }
        public double MaxTemperature { get; set; }
    }

    /// <summary>
    /// One thermostat's series, plus its own indoor range, running hours and activity percent for
    /// the period.
    /// </summary>
    public class ThermostatData
    {
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public ThermostatReading[] Readings { get; set; }
        public double MinIndoorTemperature { get; set; }
        public double MaxIndoorTemperature { get; set; }
        public double RunningHours { get; set; }
        public double ActivityPercent { get; set; }
    }

    public class ThermostatReading
    {
        public DateTime Date { get; set; }
        public double IndoorTemperature { get; set; }
        public double RunningHours { get; set; }
    }
}
