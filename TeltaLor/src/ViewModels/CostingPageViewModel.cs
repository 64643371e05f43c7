/*
 * Shows the billing figures of the default payload as strings. Initialize fetches the payload and
 * throws its message when the server reports failure. Otherwise it keeps the billing page and
 * signals that every property changed, so each cost property reads the stored page again through
 * Number. Refresh runs the same path through the loader with a forced fetch, and a null payload or
 * billing page leaves every cost string null.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Fusillade;
using TeltaLor.Domain.Models;
using TeltaLor.Services;
using TeltaLor.Utils;

namespace TeltaLor.ViewModels
{
    /// <summary>
    /// The costs from the default payload's billing page: month to date, savings, this month's
    /// estimate and last month, each with the popup key of its section.
    /// </summary>
    public class CostingPageViewModel : HydratedViewModel<BillingPage>
    {
        readonly IEnergyDataService energyDataService;
        BillingPage billing;

        public CostingPageViewModel() : this(energyDataService: null)
        {
        }

        public CostingPageViewModel(IEnergyDataService energyDataService = null)
        {
            this.energyDataService = energyDataService.Locate();
            Loader.Load(Initialize);
        }

        public string MonthToDatePopupKey => "CostingMonthToDatePopup";
        public string SavingsPopupKey => "CostingSavingsPopup";
        public string ThisMonthsCostsPopupKey => "CostingThisMonthsCostsPopup";
        public string LastMonthsCostsPopupKey => "CostingLastMonthsCostsPopup";

        public string MonthToDateDemand => Number(billing?.MonthToDateDemand);
        public string MonthToDateUsage => Number(billing?.MonthToDateUsage);
        public string SavingsLastMonth => Number(billing?.SavingsLastMonth);
        public string SavingsMonthToDate => Number(billing?.SavingsMonthToDate);
        public string ThisMonthsCostsDemand => Number(billing?.ThisMonthsCostsDemand);
        public string ThisMonthsCostsUsage => Number(billing?.ThisMonthsCostsUsage);
        public string LastMonthsCostsDemand => Number(billing?.LastMonthsCostsDemand);
        public string LastMonthsCostsUsage => Number(billing?.LastMonthsCostsUsage);

        protected override async Task<BillingPage> Initialize(bool isRefreshing)
        {
            var payload = await energyDataService.GetDefaultPayload(Priority.UserInitiated, true, isRefreshing);
            // A null payload passes this check and ends with billing set to null instead of an
            // error.
            if (payload != null && !payload.Success)
            {
                throw new Exception(payload.Message);
            }
            billing = payload?.BillingPage;
            // An empty name tells every binding that all properties changed.
            OnPropertyChanged(string.Empty);
            return billing;
        }

        /// <summary>
        /// Loader.Load hands over a refresh flag; this lambda ignores it and always forces the
        /// fetch.
        /// </summary>
        public override Task Refresh() => Loader.Load(_ => Initialize(true));

        /// <summary>
        /// Two decimals, no grouping, invariant culture, so 1234.5 shows as "1234.50" on any
        /// device; a missing value stays null.
        /// </summary>
        static string Number(double? value) => value?.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
