using System;

namespace TeltaLor.Domain.Models
{
    /// <summary>
    /// The main payload: every current page of the home at once. A page the home has no equipment
    /// for (thermostats, solar) is null.
    /// </summary>
    public class DefaultPayLoad : Simple
    {
        public Guid? GatewayGuid { get; set; }
        public NowPage NowPage { get; set; }
        public BillingPage BillingPage { get; set; }
        public EnergyPage EnergyPage { get; set; }
        public ThermalPage ThermalPage { get; set; }
        public SolarPage SolarPage { get; set; }
        public ControlPage ControlPage { get; set; }
        public NotificationsPage NotificationsPage { get; set; }
    }

    public class HistoricalPayLoad : Simple
    {
        public HistoricalPeriod LastMonthData { get; set; }
        public HistoricalPeriod LastYearData { get; set; }
    }

    /// <summary>
    /// Last month (one reading a day) or last year (one reading a month).
    /// </summary>
    public class HistoricalPeriod
    {
        public EnergyPage EnergyPage { get; set; }
        public ThermalPage ThermalPage { get; set; }
        public SolarPage SolarPage { get; set; }
    }
}
