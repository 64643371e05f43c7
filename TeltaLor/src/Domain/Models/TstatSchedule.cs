using System;

namespace TeltaLor.Domain.Models
{
    public class ThermostatScheduleResponse : Simple
    {
        public TstatSchedule TStatSchedule { get; set; }
        public string NormalChangedBy { get; set; }
        public DateTime? NormalChangedOn { get; set; }
    }

    /// <summary>
    /// A thermostat's weekly schedules: Normal has seven rows (days), Vacation two; each row is the
    /// day's blocks in order.
    /// </summary>
    public class TstatSchedule
    {
        public Guid TstatGuid { get; set; }
        public Guid GatewayGuid { get; set; }
        public string Name { get; set; }
        public bool ConversionSupported { get; set; }
        public TstatScheduleEntry[][] Normal { get; set; }
        public TstatScheduleEntry[][] Vacation { get; set; }
    }

    /// <summary>
    /// One block of a day: hours as 0-24 in half-hour steps, set points in °F.
    /// </summary>
    public class TstatScheduleEntry
    {
        public double startHour { get; set; }
        public double endHour { get; set; }
        public int coolTemp { get; set; }
        public int heatTemp { get; set; }
    }

    public class UploadThermostatsRequest
    {
        public TstatScheduleEntry[][] Normal { get; set; }
        public TstatScheduleEntry[][] Vacation { get; set; }
    }
}
