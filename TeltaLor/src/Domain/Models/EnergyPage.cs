using System;

namespace TeltaLor.Domain.Models
{
    /// <summary>
    /// Energy over a period: demand in kW, usage and generation in kWh, split into on and off peak.
    /// The totals are the maxima (demand) and sums (usage, generation) of Readings.
    /// </summary>
    public class EnergyPage
    {
        public string[][] PopupText { get; set; }
        public EnergyReading[] Readings { get; set; }
        public double OnPeakMaxDemand { get; set; }
        public double OffPeakMaxDemand { get; set; }
        public double OnPeakEnergyUsage { get; set; }
        public double OffPeakEnergyUsage { get; set; }
        public double OnPeakEnergyGeneration { get; set; }
        public double OffPeakEnergyGeneration { get; set; }
    }

    public class EnergyReading
    {
        public DateTime Date { get; set; }
        public double OnPeakDemand { get; set; }
        public double OffPeakDemand { get; set; }
        public double OnPeakUsage { get; set; }
        public double OffPeakUsage { get; set; }
        public double OnPeakGeneration { get; set; }
        public double OffPeakGeneration { get; set; }
    }
}
