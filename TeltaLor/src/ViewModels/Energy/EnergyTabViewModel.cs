/*
 * Turns an energy page into what an Energy tab binds to: four chart series and six formatted
 * totals. On first load, the base class fetches the payload and selects the page. It then asks
 * CheckPayloadIsEmpty whether to show the empty view, and only after that calls Hydrate. Refreshes
 * and background updates also hydrate through the base class. Subclasses choose the payload, the
 * period's page and the popup keys.
 */
using System.Collections.Generic;
using System.Linq;
using Syncfusion.SfChart.XForms;
using TeltaLor.Display;
using TeltaLor.Domain.Models;
using TeltaLor.Services;

namespace TeltaLor.ViewModels.Energy
{
    /// <summary>
    /// One tab of the Energy page: daily (or monthly) usage columns and demand lines, the maximum
    /// demand and the usage and generation totals, each on and off peak.
    /// </summary>
    public abstract class EnergyTabViewModel<TPayload> : ChartTabViewModel<TPayload, EnergyPage>
        where TPayload : Simple
    {
        /// <summary>
        /// Chart series with one point per reading, keyed by date, split into on-peak and off-peak
        /// usage and demand.
        /// </summary>
        List<ChartDataPoint> onPeakUsageSeries, offPeakUsageSeries, onPeakDemandSeries, offPeakDemandSeries;
        /// <summary>
        /// Totals already formatted for display, one decimal each.
        /// </summary>
        string onPeakMaxDemand, offPeakMaxDemand, onPeakEnergyUsage, offPeakEnergyUsage, onPeakEnergyGeneration, offPeakEnergyGeneration;

        protected EnergyTabViewModel(IEnergyDataService energyDataService = null, IDeviceDisplay deviceDisplay = null)
            : base(energyDataService, deviceDisplay)
        {
        }

        public abstract string DemandAndUsagePopupKey { get; }
        public abstract string MaxDemandPopupKey { get; }
        public abstract string EnergyUsagePopupKey { get; }
        public abstract string EnergyGenerationPopupKey { get; }

        public List<ChartDataPoint> OnPeakUsageSeries { get => onPeakUsageSeries; private set => SetProperty(ref onPeakUsageSeries, value); }
        public List<ChartDataPoint> OffPeakUsageSeries { get => offPeakUsageSeries; private set => SetProperty(ref offPeakUsageSeries, value); }
        public List<ChartDataPoint> OnPeakDemandSeries { get => onPeakDemandSeries; private set => SetProperty(ref onPeakDemandSeries, value); }
        public List<ChartDataPoint> OffPeakDemandSeries { get => offPeakDemandSeries; private set => SetProperty(ref offPeakDemandSeries, value); }

        public string OnPeakMaxDemand { get => onPeakMaxDemand; private set => SetProperty(ref onPeakMaxDemand, value); }
        public string OffPeakMaxDemand { get => offPeakMaxDemand; private set => SetProperty(ref offPeakMaxDemand, value); }
        public string OnPeakEnergyUsage { get => onPeakEnergyUsage; private set => SetProperty(ref onPeakEnergyUsage, value); }
        public string OffPeakEnergyUsage { get => offPeakEnergyUsage; private set => SetProperty(ref offPeakEnergyUsage, value); }
        public string OnPeakEnergyGeneration { get => onPeakEnergyGeneration; private set => SetProperty(ref onPeakEnergyGeneration, value); }
        public string OffPeakEnergyGeneration { get => offPeakEnergyGeneration; private set => SetProperty(ref offPeakEnergyGeneration, value); }

        /// <summary>
        /// A page with no readings counts as empty even when its totals are nonzero, so the empty
        /// view shows instead of zero-length charts.
        /// </summary>
        protected override bool CheckPayloadIsEmpty(EnergyPage payload) => payload.Readings == null || !payload.Readings.Any();

        protected override void Hydrate(EnergyPage page)
        {
            // Each series walks the readings once, pairing a reading's Date with one of its four
            // values; Points treats a null Readings as no readings and gives an empty list.
            OnPeakUsageSeries = Points(page.Readings, r => r.Date, r => r.OnPeakUsage);
            OffPeakUsageSeries = Points(page.Readings, r => r.Date, r => r.OffPeakUsage);
            OnPeakDemandSeries = Points(page.Readings, r => r.Date, r => r.OnPeakDemand);
            OffPeakDemandSeries = Points(page.Readings, r => r.Date, r => r.OffPeakDemand);
            // Format uses "N1" in the current culture, so 1234.56 becomes "1,234.6" under an
            // English culture: group separators and one decimal.
            OnPeakMaxDemand = Format(page.OnPeakMaxDemand);
            OffPeakMaxDemand = Format(page.OffPeakMaxDemand);
            OnPeakEnergyUsage = Format(page.OnPeakEnergyUsage);
            OffPeakEnergyUsage = Format(page.OffPeakEnergyUsage);
            OnPeakEnergyGeneration = Format(page.OnPeakEnergyGeneration);
            OffPeakEnergyGeneration = Format(page.OffPeakEnergyGeneration);
        }
    }
}
