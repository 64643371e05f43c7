using System;

namespace TeltaLor.Domain.Models
{
    public class DemandProfileResponse : Simple
    {
        public DemandLimitPage DemandLimitPage { get; set; }
    }

    /// <summary>
    /// Limits in kW, one [on peak, off peak] pair per month from January. PopupText holds texts only.
    /// </summary>
    public class DemandLimitPage : Simple
    {
        public string[] PopupText { get; set; }
        public double[][] Limits { get; set; }
    }

    public class SetDemandProfileRequest
    {
        public Guid GatewayGuid { get; set; }
        public double[][] Limits { get; set; }
    }

    public class DemandPrioritiesResponse : Simple
    {
        public DemandPrioritiesPage DemandPrioritiesPage { get; set; }
    }

    public class DemandPrioritiesPage : Simple
    {
        public string[] PopupText { get; set; }
        public DevicePriority[] DevicePriorities { get; set; }
    }

    /// <summary>
    /// Priority 0-10: when demand control sheds load, lower numbers go first and 0 is never shed.
    /// </summary>
    public class DevicePriority
    {
        public Guid DeviceGuid { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public int Priority { get; set; }
    }

    public class SetDemandPrioritiesRequest
    {
        public Guid GatewayGuid { get; set; }
        public DevicePriority[] DevicePriorities { get; set; }
    }

    public class SetDemandManagementResponse : Simple
    {
        public bool IsDemandControlEnabled { get; set; }
    }
}
