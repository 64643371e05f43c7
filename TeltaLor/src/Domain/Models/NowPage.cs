using System;

namespace TeltaLor.Domain.Models
{
    /// <summary>
    /// The home right now. Demand is in kW (positive while importing, negative while exporting),
    /// UsageType is "Import", "Export" or "Idle"; day-to-now values are kWh since midnight.
    /// PopupText holds [title, text] pairs.
    /// </summary>
    public class NowPage
    {
        public string[][] PopupText { get; set; }
        public DateTime StatusAsOf { get; set; }
        public double Demand { get; set; }
        public double DemandLimit { get; set; }
        public bool IsOnPeak { get; set; }
        public string UsageType { get; set; }
        public double DayToNowUsage { get; set; }
        public double VoltageOne { get; set; }
        public double VoltageTwo { get; set; }
        public double GenerationCurrent { get; set; }
        public double GenerationDayToNow { get; set; }
        public MajorLoad[] MajorLoads { get; set; }
    }

    public class MajorLoad
    {
        public string Name { get; set; }
        public double Load { get; set; }
    }
}
