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
    /// Page model for the monthly demand limits: each month's on-peak and off-peak limits are
    /// edited in place and submitted together as the gateway's demand profile.
    /// </summary>
    public class DemandLimitsPageViewModel : DemandPageViewModelBase<double[][], DemandLimitPage>
    {
        readonly IDemandLimitsService demandLimitsService;
        readonly ReadOnlyObservableCollection<DemandLimitViewModel> demandLimits;

        public DemandLimitsPageViewModel() : this(demandLimitsService: null)
        {
        }

        public DemandLimitsPageViewModel(
            IDemandLimitsService demandLimitsService = null,
            IEnergyDataService energyDataService = null,
            IDialogsService dialogsService = null)
            : base(AppResource.DemandLimitsConfirmationMessage, energyDataService, dialogsService)
        {
            this.demandLimitsService = demandLimitsService.Locate();
            this.demandLimitsService
                .Connect()
                .ObserveOnMainThread()
                .Bind(out demandLimits)
                .Subscribe();
            Loader.Load(Initialize);
        }

        public ReadOnlyObservableCollection<DemandLimitViewModel> DemandLimits => demandLimits;

        /// <summary>
        /// The key the limits service stores the page's info popup under.
        /// </summary>
        public string DemandLimitsPopupKey => "DemandLimitsPopup";

        protected override Task<DemandLimitPage> GetPage(bool forceRefresh)
            => demandLimitsService.GetDemandLimits(Priority.UserInitiated, forceRefresh);

        protected override double[][] Values(DemandLimitPage page) => page.Limits;

        protected override Task<Simple> Send(Guid gatewayId)
            => demandLimitsService.SetDemandProfile(new SetDemandProfileRequest().Build(gatewayId, DemandLimits));
    }
}
