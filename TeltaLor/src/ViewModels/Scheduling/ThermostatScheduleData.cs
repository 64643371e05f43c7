using System;
using TeltaLor.Domain.Models;

namespace TeltaLor.ViewModels.Scheduling
{
    /// <summary>
    /// One week of a thermostat's schedule (normal or vacation) as handed to a schedule tab, with
    /// who changed it and when. It starts out successful; a schedule that cannot be shown marks it
    /// failed with a message.
    /// </summary>
    public class ThermostatScheduleData : Simple
    {
        /// <summary>
        /// Internal, so the type has no public parameterless constructor and PerformRefresh on a
        /// loader of this type resolves to the overload that leaves loader.Result alone.
        /// </summary>
        internal ThermostatScheduleData()
        {
            Success = true;
        }

        public TstatScheduleEntry[][] Schedule { get; set; }
        public string ChangedBy { get; set; }
        public DateTime? ChangedOn { get; set; }
    }
}
