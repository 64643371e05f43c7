using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fusillade;
using Syncfusion.SfChart.XForms;
using TeltaLor.Display;
using TeltaLor.Domain.Models;
using TeltaLor.Services;
using TeltaLor.Utils;
using Xamarin.Forms;

namespace TeltaLor.ViewModels
{
    /// <summary>
    /// Base for one tab (this month, last month, last year) of the Energy, Thermal or Solar page:
    /// fetches the payload, picks the period's page from it and hydrates the tab's values, and
    /// follows the display's orientation.
    /// </summary>
    public abstract class ChartTabViewModel<TPayload, TPage> : HydratedViewModel<TPage>, IOrientationAware
        where TPayload : Simple
        where TPage : class
    {
        protected readonly IEnergyDataService EnergyDataService;
        bool isLandscape;

        protected ChartTabViewModel(IEnergyDataService energyDataService = null, IDeviceDisplay deviceDisplay = null)
        {
            EnergyDataService = energyDataService.Locate();
            deviceDisplay.Locate().FollowLandscape(value => IsLandscape = value);
            Loader.Load(Initialize);
        }

        public bool IsLandscape
        {
            get => isLandscape;
            private set => SetProperty(ref isLandscape, value);
        }

        protected abstract Task<TPayload> Fetch(bool forceRefresh);

        /// <summary>
        /// The period's page, or null when the home has no data for it (the empty view shows).
        /// </summary>
        protected abstract TPage Select(TPayload payload);

        protected abstract void Hydrate(TPage page);

        protected override async Task<TPage> Initialize(bool isRefreshing)
        {
            var payload = await Fetch(isRefreshing);
            // A failed payload shows its message in the error view.
            if (payload != null && !payload.Success)
            {
                throw new Exception(payload.Message);
            }

            var page = payload == null ? null : Select(payload);
            if (page == null || CheckPayloadIsEmpty(page))
            {
                return null;
            }

            Hydrate(page);
            return page;
        }

        public override async Task Refresh()
        {
            var payload = await Loader.PerformRefresh(Fetch(true));
            if (payload?.Success == true)
            {
                SafeHydrate(Select(payload), Hydrate);
            }
        }

        /// <summary>
        /// Shows a payload that arrived outside a load (the background sync) on the main thread.
        /// </summary>
        protected void Update(TPayload payload)
        {
            if (payload?.Success == true)
            {
                Device.BeginInvokeOnMainThread(() => SafeHydrate(Select(payload), Hydrate));
            }
        }

        protected Task<DefaultPayLoad> GetDefaultPayload(bool forceRefresh) =>
            EnergyDataService.GetDefaultPayload(Priority.UserInitiated, true, forceRefresh);

        protected Task<HistoricalPayLoad> GetHistoricalData(bool forceRefresh) =>
            EnergyDataService.GetHistoricalData(Priority.UserInitiated, forceRefresh);

        protected static List<ChartDataPoint> Points<T>(IEnumerable<T> readings, Func<T, DateTime> date, Func<T, double> value) =>
            (readings ?? Enumerable.Empty<T>()).Select(r => new ChartDataPoint(date(r), value(r))).ToList();

        protected static string Format(double value) => value.ToString("N1");
    }
}
