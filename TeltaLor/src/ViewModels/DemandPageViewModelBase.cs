using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using MvvmHelpers.Commands;
using MvvmHelpers.Interfaces;
using TeltaLor.Domain.Models;
using TeltaLor.Resources;
using TeltaLor.Services;
using TeltaLor.Utils;

namespace TeltaLor.ViewModels
{
    /// <summary>
    /// What the demand limits and demand priorities pages share: the page is loaded from its
    /// service (the loader carries the values the server sent, the list follows the service), and
    /// SubmitCommand, once confirmed, sends the edited list for the site's gateway with the loader
    /// shown and the result as a toast.
    /// </summary>
    public abstract class DemandPageViewModelBase<THydrate, TPage> : HydratedViewModel<THydrate, TPage>
        where THydrate : class, IEnumerable
        where TPage : Simple
    {
        readonly string confirmationMessage;
        readonly IEnergyDataService energyDataService;
        protected readonly IDialogsService DialogsService;
        bool showLoader;

        protected DemandPageViewModelBase(string confirmationMessage, IEnergyDataService energyDataService, IDialogsService dialogsService)
        {
            this.confirmationMessage = confirmationMessage;
            this.energyDataService = energyDataService.Locate();
            DialogsService = dialogsService.Locate();
            SubmitCommand = new AsyncCommand(Submit);
        }

        public bool ShowLoader
        {
            get => showLoader;
            private set => SetProperty(ref showLoader, value);
        }

        public IAsyncCommand SubmitCommand { get; }

        protected abstract Task<TPage> GetPage(bool forceRefresh);

        /// <summary>
        /// The page's values, as the loader carries them.
        /// </summary>
        protected abstract THydrate Values(TPage page);

        protected abstract Task<Simple> Send(Guid gatewayId);

        protected override async Task<THydrate> Initialize(bool isRefreshing)
        {
            var page = await GetPage(isRefreshing);
            if (page != null && !page.Success)
            {
                throw new Exception(page.Message);
            }
            return page == null ? null : Values(page);
        }

        protected override bool CheckPayloadIsEmpty(TPage payload) => !(Values(payload)?.Cast<object>().Any() ?? false);

        public override async Task Refresh()
        {
            // The list follows the service, so hydrating only sets the loader's state.
            SafeHydrate(await Loader.PerformRefresh(GetPage(true)), _ => { });
        }

        async Task Submit()
        {
            if (ShowLoader || !await DialogsService.ShowConfirmation(confirmationMessage))
            {
                return;
            }

            ShowLoader = true;
            try
            {
                var result = await Send(await energyDataService.GetGatewayId());
                // A null result means no connection, which the service has already told the user.
                if (result != null)
                {
                    DialogsService.ShowResultToast(result);
                }
            }
            catch (Exception)
            {
                DialogsService.ShowErrorToast(AppResource.IssueContactingTeltaLorServices);
            }
            finally
            {
                ShowLoader = false;
            }
        }
    }
}
