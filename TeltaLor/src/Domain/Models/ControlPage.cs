using System;

namespace TeltaLor.Domain.Models
{
    /// <summary>
    /// Thermostats and switches with the site's schedule, override and demand control settings.
    /// PopupText holds [title, text] pairs: 0 thermostats, 1 scheduling.
    /// </summary>
    public class ControlPage : Simple
    {
        public string[][] PopupText { get; set; }
        public Guid? GatewayGuid { get; set; }
        public Tstat[] Tstats { get; set; }
        public Switch[] Switches { get; set; }
        public string[] Schedules { get; set; }
        public string ActiveSchedule { get; set; }
        public string[] OverrideDurations { get; set; }
        public string OverrideDuration { get; set; }
        public bool IsDemandControlEnabled { get; set; }
        public bool IsShedding { get; set; }
    }

    /// <summary>
    /// A thermostat. Mode is "Off", "Heat", "Cool" or "Auto" (sent back as 0-3 in TstatSetPoints);
    /// temperatures in °F.
    /// </summary>
    public class Tstat
    {
        public Guid Guid { get; set; }
        public Guid HostDeviceGuid { get; set; }
        public string Name { get; set; }
        public string Mode { get; set; }
        public double? CoolTemp { get; set; }
        public double? HeatTemp { get; set; }
        public double? CurrentTemp { get; set; }
        public bool IsShedding { get; set; }
        public bool ScheduleIsBeingOverriden { get; set; }
    }

    /// <summary>
    /// A relay or switch on a host device; CurrentLoad in kW.
    /// </summary>
    public class Switch
    {
        public Guid Guid { get; set; }
        public Guid? HostDeviceGuid { get; set; }
        public string Name { get; set; }
        public double? CurrentLoad { get; set; }
        public bool State { get; set; }
        public bool IsBeingShed { get; set; }
    }
}
