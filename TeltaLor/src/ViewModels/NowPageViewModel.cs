/*
 * Turns a default payload into the Now page's display values. The constructor subscribes to
 * payloads pushed by the energy data service and to its fetching flag, moving both onto the main
 * thread. It then starts the first load through Initialize. The first load, each refresh and each
 * pushed payload all pass through Read, which either throws for the loader to show as its error or
 * copies the NowPage into formatted properties and returns it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Fusillade;
using TeltaLor.Domain.Models;
using TeltaLor.Resources;
using TeltaLor.Services;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Entities;
using Sharpnado.TaskLoaderView;
using Xamarin.Forms;

namespace TeltaLor.ViewModels
{
    /// <summary>
    /// The home right now, from the default payload's Now page: demand against its limit, the whole
    /// home's usage, major loads, generation and voltages. Payloads the background sync brings are
    /// shown as they come; an expired subscription is the loader's error.
    /// </summary>
    public class NowPageViewModel : HydratedViewModel<NowPage>
    {
        readonly IEnergyDataService energyDataService;
        float demand, demandKva;
        string usageType, dayToNowUsage, usage, voltageOne, voltageTwo, generationCurrent, generationDayToNow;
        List<MajorLoadViewModel> majorLoads;
        bool isFetchingData;

        public NowPageViewModel() : this(energyDataService: null)
        {
        }

        public NowPageViewModel(IEnergyDataService energyDataService = null)
        {
            this.energyDataService = energyDataService.Locate();
            // Each pushed payload is handed to the loader as an already finished task, so it takes
            // the same Read path and error handling as a fetch. It runs on the main thread, where
            // the bound properties and the loader are updated.
            this.energyDataService.DefaultData
                .Subscribe(payload => Device.BeginInvokeOnMainThread(() => Loader.Load(_ => Task.FromResult(Read(payload)))));
            // The fetching flag is moved onto the main thread for the same reason, since
            // IsFetchingData is bound too.
            this.energyDataService.FetchingDefaultData
                .Subscribe(fetching => Device.BeginInvokeOnMainThread(() => IsFetchingData = fetching));
            Loader.Load(Initialize);
        }

        /// <summary>
        /// The page's code watches the loader's error state under this name.
        /// </summary>
        public TaskLoader TaskLoader => Loader;

        /// <summary>
        /// kW, negative while exporting.
        /// </summary>
        public float Demand { get => demand; private set => SetProperty(ref demand, value); }

        /// <summary>
        /// The demand limit in kW.
        /// </summary>
        public float DemandKva { get => demandKva; set => SetProperty(ref demandKva, value); }

        /// <summary>
        /// "Import", "Export" or "Idle".
        /// </summary>
        public string UsageType { get => usageType; private set => SetProperty(ref usageType, value); }

        public string DayToNowUsage { get => dayToNowUsage; private set => SetProperty(ref dayToNowUsage, value); }
        public string Usage { get => usage; private set => SetProperty(ref usage, value); }
        public string VoltageOne { get => voltageOne; private set => SetProperty(ref voltageOne, value); }
        public string VoltageTwo { get => voltageTwo; private set => SetProperty(ref voltageTwo, value); }
        public string GenerationCurrent { get => generationCurrent; private set => SetProperty(ref generationCurrent, value); }
        public string GenerationDayToNow { get => generationDayToNow; private set => SetProperty(ref generationDayToNow, value); }
        public List<MajorLoadViewModel> MajorLoads { get => majorLoads; private set => SetProperty(ref majorLoads, value); }

        /// <summary>
        /// True while the default payload is being downloaded.
        /// </summary>
        public bool IsFetchingData { get => isFetchingData; private set => SetProperty(ref isFetchingData, value); }

        /// <summary>
        /// The isRefreshing flag is passed straight through to the service call, and whatever comes
        /// back, null included, goes through Read.
        /// </summary>
        protected override async Task<NowPage> Initialize(bool isRefreshing) =>
            Read(await energyDataService.GetDefaultPayload(Priority.UserInitiated, true, isRefreshing));

        /// <summary>
        /// A refresh reruns Initialize with isRefreshing set to true, inside the loader, so its
        /// failures show the same way as those of the first load.
        /// </summary>
        public override Task Refresh() => Loader.Load(_ => Initialize(true));

        NowPage Read(DefaultPayLoad payload)
        {
            // With no payload, Read changes no property, so the values from the last payload stay
            // on screen and the loader is given null.
            if (payload == null)
            {
                return null;
            }
            if (!payload.Success)
            {
                // An expired subscription is recognised only by its message being exactly the
                // localized expired-subscription text. Any other failure message becomes a plain
                // Exception that carries that message.
                throw payload.Message == AppResource.SubscriptionExpiredMessage ? new SubscriptionExpiredException() : new Exception(payload.Message);
            }

            // A successful payload without a Now page is treated as a location data error rather
            // than as an empty page.
            var now = payload.NowPage ?? throw new LocationDataException();
            Demand = (float)now.Demand;
            DemandKva = (float)now.DemandLimit;
            UsageType = now.UsageType;
            // Number always gives two decimals, so a usage of 12.3 becomes "12.30 kWh" and 7
            // becomes "7.00 kWh".
            DayToNowUsage = Number(now.DayToNowUsage) + " kWh";
            // The absolute value is used, so an export of -1.5 kW shows the same magnitude as an
            // import of 1.5 kW. The sign stays in Demand and UsageType.
            Usage = UnitFormatters.SimpleKW(Math.Abs(now.Demand));
            VoltageOne = Number(now.VoltageOne);
            VoltageTwo = Number(now.VoltageTwo);
            GenerationCurrent = Number(now.GenerationCurrent);
            GenerationDayToNow = Number(now.GenerationDayToNow);
            // If the page lists no major loads, MajorLoads becomes null rather than an empty list.
            MajorLoads = now.MajorLoads?.Select(load => new MajorLoadViewModel(load.Name, UnitFormatters.SimpleKW(load.Load))).ToList();
            return now;
        }

        /// <summary>
        /// The invariant culture keeps the decimal separator a point whatever the device's locale
        /// is.
        /// </summary>
        static string Number(double value) => value.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
