using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData;
using Fusillade;
using MvvmHelpers.Commands;
using MvvmHelpers.Interfaces;
using TeltaLor.Domain.Models;
using TeltaLor.Resources;
using TeltaLor.Services;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Entities;

namespace TeltaLor.ViewModels
{
    /// <summary>
    /// Page model for the monthly demand limits: the list follows the limits service, its on-peak
    /// and off-peak values are edited in place, and SubmitCommand sends them all for the site's
    /// gateway. The loader carries the limits as the server sent them.
    /// </summary>
    public class DemandLimitsPageViewModel : HydratedViewModel<double[][], DemandLimitPage>
    {
        readonly IDemandLimitsService demandLimitsService;
        readonly IEnergyDataService energyDataService;
        readonly IDialogsService dialogsService;
        readonly ReadOnlyObservableCollection<DemandLimitViewModel> demandLimits;
        bool showLoader;

        public DemandLimitsPageViewModel() : this(demandLimitsService: null)
        {
        }

        public DemandLimitsPageViewModel(
            IDemandLimitsService demandLimitsService = null,
            IEnergyDataService energyDataService = null,
            IDialogsService dialogsService = null)
        {
            this.demandLimitsService = demandLimitsService.Locate();
            this.energyDataService = energyDataService.Locate();
            this.dialogsService = dialogsService.Locate();

            this.demandLimitsService
                .Connect()
                .ObserveOnMainThread()
                .Bind(out demandLimits)
                .Subscribe();

            SubmitCommand = new AsyncCommand(Submit);
            Loader.Load(Initialize);
        }

        public ReadOnlyObservableCollection<DemandLimitViewModel> DemandLimits => demandLimits;

        /// <summary>
        /// The key the limits service stores the page's info popup under.
        /// </summary>
        public string DemandLimitsPopupKey => "DemandLimitsPopup";

        public bool ShowLoader
        {
            get => showLoader;
            private set => SetProperty(ref showLoader, value);
        }

        public IAsyncCommand SubmitCommand { get; }

        protected override async Task<double[][]> Initialize(bool isRefreshing)
        {
            var page = await demandLimitsService.GetDemandLimits(Priority.UserInitiated, isRefreshing);
            if (page != null && !page.Success)
            {
                throw new Exception(page.Message);
            }
            return page?.Limits;
        }

        protected override bool CheckPayloadIsEmpty(DemandLimitPage payload) => !(payload?.Limits?.Any() ?? false);

        public override async Task Refresh()
        {
            // The list follows the service, so hydrating only sets the loader's state.
            SafeHydrate(await Loader.PerformRefresh(demandLimitsService.GetDemandLimits(Priority.UserInitiated, true)), _ => { });
        }

        async Task Submit()
        {
            if (ShowLoader || !await dialogsService.ShowConfirmation(AppResource.DemandLimitsConfirmationMessage))
            {
                return;
            }

            ShowLoader = true;
            try
            {
                var request = new SetDemandProfileRequest().Build(await energyDataService.GetGatewayId(), DemandLimits);
                var result = await demandLimitsService.SetDemandProfile(request);
                // A null result means no connection, which the service has already told the user.
                if (result != null)
                {
                    dialogsService.ShowResultToast(result);
                }
            }
            catch (Exception)
            {
                dialogsService.ShowErrorToast(AppResource.IssueContactingTeltaLorServices);
            }
            finally
            {
                ShowLoader = false;
            }
        }
    }
}
