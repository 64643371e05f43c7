/*
 * Loads and submits the devices' demand priorities through the shared demand page flow. Before
 * starting the load, the constructor binds the priorities service's item stream, posted to the
 * main thread, into DemandPriorities. The base class calls GetPage when loading, Values when
 * loading and when checking for an empty page, and Send when submitting.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DynamicData;
using Fusillade;
using TeltaLor.Domain.Models;
using TeltaLor.Resources;
using TeltaLor.Services;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Entities;

namespace TeltaLor.ViewModels
{
    /// <summary>
    /// Page model for the devices' demand priorities: each device's priority is picked in place
    /// and all are submitted together for the gateway.
    /// </summary>
    public class DemandPrioritiesPageViewModel : DemandPageViewModelBase<DevicePriority[], DemandPrioritiesPage>
    {
        readonly IDemandPrioritiesService demandPrioritiesService;
        readonly ReadOnlyObservableCollection<DemandPriorityViewModel> demandPriorities;

        public DemandPrioritiesPageViewModel() : this(demandPrioritiesService: null)
        {
        }

        public DemandPrioritiesPageViewModel(
            IDemandPrioritiesService demandPrioritiesService = null,
            IEnergyDataService energyDataService = null,
            IDialogsService dialogsService = null)
            : base(AppResource.DemandPrioritiesConfirmationMessage, energyDataService, dialogsService)
        {
            this.demandPrioritiesService = demandPrioritiesService.Locate();
            this.demandPrioritiesService
                .Connect()
                .ObserveOnMainThread()
                .Bind(out demandPriorities)
                .Subscribe();
            Loader.Load(Initialize);
        }

        public ReadOnlyObservableCollection<DemandPriorityViewModel> DemandPriorities => demandPriorities;

        /// <summary>
        /// The key the priorities service stores the page's info popup under.
        /// </summary>
        public string DemandPrioritiesPopupKey => "DemandPrioritiesPopup";

        /// <summary>
        /// Fetched at user-initiated priority; forceRefresh is true when the base Refresh calls it.
        /// </summary>
        protected override Task<DemandPrioritiesPage> GetPage(bool forceRefresh)
            => demandPrioritiesService.GetDemandPriorities(Priority.UserInitiated, forceRefresh);

        /// <summary>
        /// A null array from the server makes the base class treat the page as empty.
        /// </summary>
        protected override DevicePriority[] Values(DemandPrioritiesPage page) => page.DevicePriorities;

        /// <summary>
        /// The request is built from the bound view models, so it carries the user's edits rather
        /// than the array the server sent.
        /// </summary>
        protected override Task<Simple> Send(Guid gatewayId)
            => demandPrioritiesService.SetDemandPriorities(new SetDemandPrioritiesRequest().Build(gatewayId, DemandPriorities));
    }
}
