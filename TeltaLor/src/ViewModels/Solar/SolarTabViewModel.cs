/*
 * Holds what every Solar tab has in common. Subclasses choose how the payload is fetched, which
 * SolarPage inside it is used and the keys of the popups. This class decides when a page counts as
 * empty and copies a page into bindable values. Those values are three chart series drawn from the
 * readings, the raw energy split, and formatted on/off peak and generation figures.
 */
using System.Collections.Generic;
using System.Linq;
using Syncfusion.SfChart.XForms;
using TeltaLor.Display;
using TeltaLor.Domain.Models;
using TeltaLor.Resources;
using TeltaLor.Services;

namespace TeltaLor.ViewModels.Solar
{
    /// <summary>
    /// One tab of the Solar page: generation columns on and off peak with the cloud cover line,
    /// the home's energy split between solar and grid, the on/off peak totals and the generation
    /// with its CO2 offset.
    /// </summary>
    public abstract class SolarTabViewModel<TPayload> : ChartTabViewModel<TPayload, SolarPage>
        where TPayload : Simple
    {
        List<ChartDataPoint> onPeakSolarSeries, offPeakSolarSeries, cloudCoverSeries;
        double energyFromGrid, energyFromSolar, totalEnergy;
        string onPeak, offPeak, onPeakPercent, offPeakPercent, generationTotal, generationCo2Offset;

        protected SolarTabViewModel(IEnergyDataService energyDataService = null, IDeviceDisplay deviceDisplay = null)
            : base(energyDataService, deviceDisplay)
        {
        }

        /// <summary>
        /// Each tab gives its own popup keys, so the same view can open that tab's help.
        /// </summary>
        public abstract string OnOffPeakSolarPopupKey { get; }
        public abstract string DistributionPopupKey { get; }
        public abstract string TotalSolarPopupKey { get; }
        public abstract string SolarGenerationPopupKey { get; }

        public List<ChartDataPoint> OnPeakSolarSeries { get => onPeakSolarSeries; private set => SetProperty(ref onPeakSolarSeries, value); }
        public List<ChartDataPoint> OffPeakSolarSeries { get => offPeakSolarSeries; private set => SetProperty(ref offPeakSolarSeries, value); }
        public List<ChartDataPoint> CloudCoverSeries { get => cloudCoverSeries; private set => SetProperty(ref cloudCoverSeries, value); }

        public double EnergyFromGrid { get => energyFromGrid; private set => SetProperty(ref energyFromGrid, value); }
        public double EnergyFromSolar { get => energyFromSolar; private set => SetProperty(ref energyFromSolar, value); }
        public double TotalEnergy { get => totalEnergy; private set => SetProperty(ref totalEnergy, value); }

        public string OnPeak { get => onPeak; private set => SetProperty(ref onPeak, value); }
        public string OffPeak { get => offPeak; private set => SetProperty(ref offPeak, value); }
        public string OnPeakPercent { get => onPeakPercent; private set => SetProperty(ref onPeakPercent, value); }
        public string OffPeakPercent { get => offPeakPercent; private set => SetProperty(ref offPeakPercent, value); }
        public string GenerationTotal { get => generationTotal; private set => SetProperty(ref generationTotal, value); }
        public string GenerationCo2Offset { get => generationCo2Offset; private set => SetProperty(ref generationCo2Offset, value); }

        /// <summary>
        /// A page counts as empty when it has no readings, either null or none. The page itself is
        /// dereferenced without a check, so it is expected to be non-null here.
        /// </summary>
        protected override bool CheckPayloadIsEmpty(SolarPage payload) => payload.Readings == null || !payload.Readings.Any();

        protected override void Hydrate(SolarPage page)
        {
            // All three series take the reading dates as their x values, so the on-peak columns,
            // the off-peak columns and the cloud cover line share one axis.
            OnPeakSolarSeries = Points(page.Readings, r => r.Date, r => r.OnPeak);
            OffPeakSolarSeries = Points(page.Readings, r => r.Date, r => r.OffPeak);
            CloudCoverSeries = Points(page.Readings, r => r.Date, r => r.CloudCover);
            // The energy split is kept as raw numbers, unlike the totals below, which are turned
            // into strings.
            EnergyFromGrid = page.EnergyFromGrid;
            EnergyFromSolar = page.EnergyFromSolar;
            TotalEnergy = page.TotalEnergy;
            // The on/off peak totals take the kWh unit from the localized resources, and the
            // percentages get a percent sign.
            OnPeak = $"{Format(page.OnPeak)} {AppResource.Kwh}";
            OffPeak = $"{Format(page.OffPeak)} {AppResource.Kwh}";
            OnPeakPercent = $"{Format(page.OnPeakPercent)}%";
            OffPeakPercent = $"{Format(page.OffPeakPercent)}%";
            // The generation total and its CO2 offset are formatted without any unit.
            GenerationTotal = Format(page.GenerationTotal);
            GenerationCo2Offset = Format(page.GenerationCo2Offset);
        }
    }
}
