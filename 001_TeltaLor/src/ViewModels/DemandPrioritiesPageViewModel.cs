using System;
using System.Collections.ObjectModel;
using System.Linq;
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
    /// Page model for the devices' demand priorities: the list follows the priorities service,
    /// each priority is picked in place, and SubmitCommand sends them all for the site's gateway.
    /// The loader carries the priorities as the server sent them.
    /// </summary>
    public class DemandPrioritiesPageViewModel : HydratedViewModel<DevicePriority[], DemandPrioritiesPage>
    {
        readonly IDemandPrioritiesService demandPrioritiesService;
        readonly IEnergyDataService energyDataService;
        readonly IDialogsService dialogsService;
        readonly ReadOnlyObservableCollection<DemandPriorityViewModel> demandPriorities;
        bool showLoader;

        public DemandPrioritiesPageViewModel() : this(demandPrioritiesService: null)
        {
        }

        public DemandPrioritiesPageViewModel(
            IDemandPrioritiesService demandPrioritiesService = null,
            IEnergyDataService energyDataService = null,
            IDialogsService dialogsService = null)
        {
            this.demandPrioritiesService = demandPrioritiesService.Locate();
            this.energyDataService = energyDataService.Locate();
            this.dialogsService = dialogsService.Locate();

            this.demandPrioritiesService
                .Connect()
                .ObserveOnMainThread()
                .Bind(out demandPriorities)
                .Subscribe();

            SubmitCommand = new AsyncCommand(Submit);
            Loader.Load(Initialize);
        }

        public ReadOnlyObservableCollection<DemandPriorityViewModel> DemandPriorities => demandPriorities;

        /// <summary>
        /// The key the priorities service stores the page's info popup under.
        /// </summary>
        public string DemandPrioritiesPopupKey => "DemandPrioritiesPopup";

        public bool ShowLoader
        {
            get => showLoader;
            private set => SetProperty(ref showLoader, value);
        }

        public IAsyncCommand SubmitCommand { get; }

        protected override async Task<DevicePriority[]> Initialize(bool isRefreshing)
        {
            var page = await demandPrioritiesService.GetDemandPriorities(Priority.UserInitiated, isRefreshing);
            if (page != null && !page.Success)
            {
                throw new Exception(page.Message);
            }
            return page?.DevicePriorities;
        }

        protected override bool CheckPayloadIsEmpty(DemandPrioritiesPage payload) => !(payload?.DevicePriorities?.Any() ?? false);

        public override async Task Refresh()
        {
            // The list follows the service, so hydrating only sets the loader's state.
            SafeHydrate(await Loader.PerformRefresh(demandPrioritiesService.GetDemandPriorities(Priority.UserInitiated, true)), _ => { });
        }

        async Task Submit()
        {
            if (ShowLoader || !await dialogsService.ShowConfirmation(AppResource.DemandPrioritiesConfirmationMessage))
            {
                return;
            }

            ShowLoader = true;
            try
            {
                var request = new SetDemandPrioritiesRequest().Build(await energyDataService.GetGatewayId(), DemandPriorities);
                var result = await demandPrioritiesService.SetDemandPriorities(request);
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
