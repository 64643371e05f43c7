using System;

namespace TeltaLor.Domain.Models
{
    /// <summary>
    /// Solar over a period, in kWh: generation on and off peak (with their share in percent), the
    /// home's total use split into what came from solar and from the grid, and the CO2 offset in kg.
    /// CurrentGeneration (kW), StatusAsOf and UpcomingWeather are filled for the current month only.
    /// </summary>
    public class SolarPage
    {
        public string[][] PopupText { get; set; }
        public SolarReading[] Readings { get; set; }
        public double OnPeak { get; set; }
        public double OffPeak { get; set; }
        public double OnPeakPercent { get; set; }
        public double OffPeakPercent { get; set; }
        public double TotalEnergy { get; set; }
        public double EnergyFromSolar { get; set; }
        public double EnergyFromGrid { get; set; }
        public double GenerationTotal { get; set; }
        public double GenerationCo2Offset { get; set; }
        public double CurrentGeneration { get; set; }
        public DateTime? StatusAsOf { get; set; }
        public WeatherForecast[] UpcomingWeather { get; set; }
    }

    public class SolarReading
    {
        public DateTime Date { get; set; }
        public double OnPeak { get; set; }
        public double OffPeak { get; set; }
        public double CloudCover { get; set; }
    }

    public class WeatherForecast
    {
        public DateTime Date { get; set; }
        public double CloudCover { get; set; }
        public double HighTemperature { get; set; }
        public double LowTemperature { get; set; }
    }
}
