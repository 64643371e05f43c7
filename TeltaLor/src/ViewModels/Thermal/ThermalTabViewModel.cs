/*
 * Holds what every Thermal tab has in common. Hydrate builds one chart series collection with two
 * outside temperature lines, followed by an indoor line and a running-hours column for each
 * thermostat. It gives each series a colour by its position and formats the outside extremes. It
 * also builds one card view model per thermostat carrying the tab's popup keys. Subclasses supply
 * the payload, the page and the keys.
 */
using System.Collections.Generic;
using System.Linq;
using Syncfusion.SfChart.XForms;
using TeltaLor.Display;
using TeltaLor.Domain.Models;
using TeltaLor.Resources;
using TeltaLor.Services;
using TeltaLor.ViewModels.Entities;
using Xamarin.Forms;

namespace TeltaLor.ViewModels.Thermal
{
    /// <summary>
    /// One tab of the Thermal page: a chart of the outside minimum and maximum, each thermostat's
    /// indoor temperature and its HVAC running hours, the outside extremes and a card set per
    /// thermostat.
    /// </summary>
    public abstract class ThermalTabViewModel<TPayload> : ChartTabViewModel<TPayload, ThermalPage>
        where TPayload : Simple
    {
        /// <summary>
        /// There are eight colours, and series i uses Palette[i % 8]. With three thermostats there
        /// are 2 + 3×2 = 8 series, each in its own colour. A fourth thermostat makes series 8 and 9
        /// reuse the first two colours.
        /// </summary>
        static readonly Color[] Palette =
        {
            Color.FromHex("#0077C8"), Color.FromHex("#E81B4D"), Color.FromHex("#F5B300"), Color.FromHex("#6EE6BF"),
            Color.FromHex("#28DBA4"), Color.FromHex("#1C9972"), Color.FromHex("#C0C0C0"), Color.FromHex("#E95500")
        };

        ChartSeriesCollection chartSeries;
        ChartColorModel chartColorModel;
        string minOutsideTemperature, maxOutsideTemperature;
        List<ThermostatDataViewModel> thermostatDatas;

        protected ThermalTabViewModel(IEnergyDataService energyDataService = null, IDeviceDisplay deviceDisplay = null)
            : base(energyDataService, deviceDisplay)
        {
        }

        /// <summary>
        /// The keys of the HVAC and indoor temperature headers of each thermostat's cards.
        /// </summary>
        protected abstract string HvacPopupKey { get; }
        protected abstract string IndoorTempsPopupKey { get; }

        public ChartSeriesCollection ChartSeries { get => chartSeries; private set => SetProperty(ref chartSeries, value); }
        public ChartColorModel ChartColorModel { get => chartColorModel; private set => SetProperty(ref chartColorModel, value); }
        public string MinOutsideTemperature { get => minOutsideTemperature; private set => SetProperty(ref minOutsideTemperature, value); }
        public string MaxOutsideTemperature { get => maxOutsideTemperature; private set => SetProperty(ref maxOutsideTemperature, value); }
        public List<ThermostatDataViewModel> ThermostatDatas { get => thermostatDatas; private set => SetProperty(ref thermostatDatas, value); }

        protected override void Hydrate(ThermalPage page)
        {
            // The two outside series come first, because colours are handed out by position in
            // this collection.
            var series = new ChartSeriesCollection
            {
                new LineSeries
                {
                    Label = $"{AppResource.Outside} {AppResource.MinFahrenheit}",
                    ItemsSource = Points(page.OutsideTemperatures, r => r.Date, r => r.MinTemperature)
                },
                new LineSeries
                {
                    Label = $"{AppResource.Outside} {AppResource.MaxFahrenheit}",
                    ItemsSource = Points(page.OutsideTemperatures, r => r.Date, r => r.MaxTemperature)
                }
            };
            // A page without a thermostat list is treated as having none, so the chart shows only
            // the two outside lines and there are no cards.
            var thermostats = page.ThermostatDatas ?? new ThermostatData[0];
            foreach (var thermostat in thermostats)
            {
                // Each thermostat adds its indoor line and then its running-hours column, so each
                // pair takes two colours in a row.
                series.Add(new LineSeries
                {
                    Label = $"{thermostat.Name} {AppResource.DegreesFahrenheit}",
                    ItemsSource = Points(thermostat.Readings, r => r.Date, r => r.IndoorTemperature)
                });
                // Stacking columns pile the running hours of all thermostats on top of each other
                // at each date.
                series.Add(new StackingColumnSeries
                {
                    Label = $"{thermostat.Name} {AppResource.RunningHoursH}",
                    ItemsSource = Points(thermostat.Readings, r => r.Date, r => r.RunningHours)
                });
            }
            // Every series, the outside lines included, is listed in the legend.
            foreach (var item in series)
            {
                item.IsVisibleOnLegend = true;
            }

            // The custom palette gets exactly one brush per series, in the same order as the
            // series.
            ChartColorModel = new ChartColorModel
            {
                Palette = ChartColorPalette.Custom,
                CustomBrushes = series.Select((_, i) => Palette[i % Palette.Length]).ToList()
            };
            ChartSeries = series;
            MinOutsideTemperature = Format(page.MinOutsideTemperature);
            MaxOutsideTemperature = Format(page.MaxOutsideTemperature);
            // Each card gets this tab's HVAC and indoor temperature popup keys.
            ThermostatDatas = thermostats.Select(t => new ThermostatDataViewModel(t, HvacPopupKey, IndoorTempsPopupKey)).ToList();
        }
    }
}
