using System;
using System.Collections.Generic;

namespace TeltaLor.Domain.Models
{
    /// <summary>
    /// New thermostat set points with the schedule and override duration to run them under.
    /// </summary>
    public class Settings
    {
        public Guid DeviceGuid { get; set; }
        public string ActiveSchedule { get; set; }
        public string OverrideDuration { get; set; }
        public List<TstatSetPoints> TstatSettings { get; set; }
    }

    public class TstatSetPoints
    {
        public Guid Guid { get; set; }
        /// <summary>0 Off, 1 Heat, 2 Cool, 3 Auto.</summary>
        public byte Mode { get; set; }
        public int TempCool { get; set; }
        public int TempHeat { get; set; }
    }

    public class TstatOverrideCancellationRequest
    {
        public Guid DeviceGuid { get; set; }
        public bool CancelScheduleOverride { get; set; }
    }
}
