/*
 * Feeds the Solar page's month-to-date tab from the default payload's SolarPage. Besides the
 * values the base tab fills in, it shows the current generation, the time the status was taken and
 * the upcoming weather. The constructor subscribes to the service's default data, so each payload
 * the service pushes goes through the base Update as well as the fetched one.
 */
using System;
using System.Threading.Tasks;
using TeltaLor.Display;
using TeltaLor.Domain.Models;
using TeltaLor.Services;

namespace TeltaLor.ViewModels.Solar
{
    /// <summary>
    /// The month to date from the default payload's SolarPage, with the current generation and the
    /// upcoming weather, updated with each background sync.
    /// </summary>
    public class ThisMonthSolarPageViewModel : SolarTabViewModel<DefaultPayLoad>
    {
        string currentGeneration, statusAsOf;
        WeatherForecast[] upcomingWeather;

        public ThisMonthSolarPageViewModel() : this(null)
        {
        }

        public ThisMonthSolarPageViewModel(IEnergyDataService energyDataService = null, IDeviceDisplay deviceDisplay = null)
            : base(energyDataService, deviceDisplay)
        {
            // Each payload pushed on DefaultData is handed to the base Update.
            EnergyDataService.DefaultData.Subscribe(Update);
        }

        /// <summary>
        /// Besides the four keys the base requires, this tab exposes two more popups: one for the
        /// current status and one for the upcoming weather.
        /// </summary>
        public override string OnOffPeakSolarPopupKey => "SolarSolarAndCloudCoverPopup";
        public string CurrentStatusPopupKey => "SolarCurrentStatusPopup";
        public override string DistributionPopupKey => "SolarM2DateDistributionPopup";
        public override string TotalSolarPopupKey => "SolarTotalSolarPopup";
        public override string SolarGenerationPopupKey => "SolarM2DateSolarPopup";
        public string UpcomingWeatherPopupKey => "SolarUpcomingWeatherPopup";

        public string CurrentGeneration { get => currentGeneration; private set => SetProperty(ref currentGeneration, value); }
        public string StatusAsOf { get => statusAsOf; private set => SetProperty(ref statusAsOf, value); }
        public WeatherForecast[] UpcomingWeather { get => upcomingWeather; private set => SetProperty(ref upcomingWeather, value); }

        protected override Task<DefaultPayLoad> Fetch(bool forceRefresh) => GetDefaultPayload(forceRefresh);

        protected override SolarPage Select(DefaultPayLoad payload) => payload.SolarPage;

        protected override void Hydrate(SolarPage page)
        {
            // The base fills in the shared series and totals first, and only then are this tab's
            // extra values added.
            base.Hydrate(page);
            CurrentGeneration = Format(page.CurrentGeneration);
            // When the page gives no status time, StatusAsOf is null. Otherwise it uses the
            // current culture's short date and short time pattern.
            StatusAsOf = page.StatusAsOf?.ToString("g");
            // The forecast array is passed through as given, without copying or formatting.
            UpcomingWeather = page.UpcomingWeather;
        }
    }
}
