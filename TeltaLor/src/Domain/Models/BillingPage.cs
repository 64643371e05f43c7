namespace TeltaLor.Domain.Models
{
    /// <summary>
    /// Month to date in kWh and kW; costs in dollars: this month's estimate, last month, and the savings.
    /// </summary>
    public class BillingPage
    {
        public string[][] PopupText { get; set; }
        public double MonthToDateUsage { get; set; }
        public double MonthToDateDemand { get; set; }
        public double SavingsMonthToDate { get; set; }
        public double SavingsLastMonth { get; set; }
        public double ThisMonthsCostsUsage { get; set; }
        public double ThisMonthsCostsDemand { get; set; }
        public double LastMonthsCostsUsage { get; set; }
        public double LastMonthsCostsDemand { get; set; }
    }
}
