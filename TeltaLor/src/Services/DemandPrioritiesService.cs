/*
 * Keeps an observable list of demand priority view models in step with a cached demand priorities
 * page fetched from the API for the current gateway. GetDemandPriorities reads the page from
 * Storage under the key "DemandPriorities", calling GetRemoteDemandPriorities on a miss. Each
 * yielded page goes to UpdateDemandPriorities, which replaces the list only when the page
 * succeeded and has at least one device priority. The remote fetch saves the page's first popup
 * and turns API or timeout failures into a failed page. Subscribers use Connect, logout empties
 * the list, and SetDemandPriorities sends changes without touching cache or list.
 */
using DynamicData;
using TeltaLor.Abstractions;
using TeltaLor.Authentication;
using TeltaLor.Data;
using TeltaLor.Domain.Models;
using TeltaLor.Resources;
using TeltaLor.ViewModels.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using static TeltaLor.Async.AsyncHelpers;
using Fusillade;
using TeltaLor.Services.Api;
using TeltaLor.Utils;

namespace TeltaLor.Services
{
    class DemandPrioritiesService : ApiServiceBase, IDemandPrioritiesService
    {
        private readonly IAuthenticationService authenticationService;
        private readonly IEnergyDataService energyDataService;
        private readonly IPopupDataService popupDataService;

        /// <summary>
        /// Only ever cleared and refilled as a whole, from a successful non-empty page or on
        /// logout.
        /// </summary>
        private readonly SourceList<DemandPriorityViewModel> demandPriorities = new SourceList<DemandPriorityViewModel>();
        /// <summary>
        /// Lifetime of a stored page, measured from the moment it is stored.
        /// </summary>
        private readonly TimeSpan demandPrioritiesExpiry = TimeSpan.FromSeconds(5);

        public DemandPrioritiesService(
            IJalnoliaApiService apiService = null,
            IConnectivityService connectivityService = null,
            IDataStore storage = null,
            IErrorReportingService errorReportingService = null,
            IEnergyDataService energyDataService = null,
            IPopupDataService popupDataService = null,
            IAuthenticationService authenticationService = null)
            : base(apiService, connectivityService, storage, errorReportingService)
        {
            this.authenticationService = authenticationService.Locate();
            this.popupDataService = popupDataService.Locate();
            this.energyDataService = energyDataService.Locate();

            // A false value from LoggedIn drops every view model, so nothing remains visible after
            // logout.
            this.authenticationService.LoggedIn.Subscribe((bool loggedIn) =>
            {
                if (!loggedIn)
                {
                    demandPriorities.Clear();
                }
            });
        }


        public IObservable<IChangeSet<DemandPriorityViewModel>> Connect()
            => demandPriorities.Connect();

        /// <summary>
        /// With forceRefresh set, the cache entry is dropped first; otherwise this method only
        /// refetches once the five-second cache entry has expired.
        /// </summary>
        public async Task<DemandPrioritiesPage> GetDemandPriorities(Priority priority = Priority.UserInitiated, bool forceRefresh = false)
        {
            await Storage.RemoveIfForced(forceRefresh, "DemandPriorities");

            // UpdateDemandPriorities runs on whichever page is yielded, cached or freshly fetched,
            // so a cache hit also rebuilds the list.
            return await Storage
                .GetOrFetchObject("DemandPriorities", ()=> GetRemoteDemandPriorities(priority), DateTime.Now.Add(demandPrioritiesExpiry))
                .Do(UpdateDemandPriorities);
        }

        public async Task<Simple> SetDemandPriorities(SetDemandPrioritiesRequest request, Priority priority = Priority.UserInitiated)
        {
            // Errors are not caught here, unlike the fetch path; the list keeps its old entries
            // until a later GetDemandPriorities call brings a new page.
            var apiTask = GetChannel(priority).SetDemandPriorities(request);
            return await ExecuteTaskWithInternetCheck(ExecuteTaskWithRetry(apiTask));
        }

        private void UpdateDemandPriorities(DemandPrioritiesPage demandPrioritiesPage)
        {
            // A null page, or one whose Success is false or unset, keeps the current list.
            if (demandPrioritiesPage?.Success != true)
            {
                return;
            }

            // A successful page with a null or empty DevicePriorities also keeps the previous
            // entries, so an empty result never clears the list.
            if (demandPrioritiesPage.DevicePriorities == null || !demandPrioritiesPage.DevicePriorities.Any())
            {
                return;
            }
            
            // Each DevicePriority becomes one view model, in page order; the query is enumerated
            // when AddRange runs.
            var demandPriorityViewModels = demandPrioritiesPage.DevicePriorities.Select((DevicePriority value) => new DemandPriorityViewModel(value));

            demandPriorities.Clear();
            demandPriorities.AddRange(demandPriorityViewModels);
        }

        private async Task<DemandPrioritiesPage> GetRemoteDemandPriorities(Priority priority)
        {
            // The gateway id is looked up on every remote fetch and passed to the API as a string.
            var apiChannel = GetChannel(priority);
            var gatewayId = await energyDataService.GetGatewayId();

            var apiTask = apiChannel.GetDemandPriorities(gatewayId.ToString());

            try
            {
                // Retry wraps the call first and the internet check wraps that; both run inside
                // the try, so their API errors and timeouts reach the catch.
                var response = await ExecuteTaskWithInternetCheck(ExecuteTaskWithRetry(apiTask));

                // Popups are saved before the page is normalised.
                await SavePopups(response?.DemandPrioritiesPage);

                // A failed response with no page is turned into a page carrying the response's
                // failure data. Any other page is marked as successful; no response, or no page on
                // success, gives null.
                if (response?.DemandPrioritiesPage == null && response?.Success == false)
                {
                    response.DemandPrioritiesPage = response.CopySimple<DemandPrioritiesPage>();
                }
                else if (response?.DemandPrioritiesPage != null)
                {
                    response.DemandPrioritiesPage.Success = true;
                }

                return response?.DemandPrioritiesPage;
            }
            catch (Exception ex) when (ex is Refit.ApiException || ex is TimeoutException)
            {
                // Only Refit API errors and timeouts are reported and turned into a failed page
                // with a user-facing message; other exceptions reach the caller.
                ErrorReportingService.TrackError(ex);
                
                return new DemandPrioritiesPage()
                {
                    Success = false,
                    Message = AppResource.IssueContactingTeltaLorServices
                };
            }
        }

        private async Task SavePopups(DemandPrioritiesPage demandPrioritiesPage)
        {
            // A null page, which includes a response with no page, saves no popup.
            if(demandPrioritiesPage == null)
            {
                return;
            }

            // Only the popup at index 0 is kept, under a fixed key, so each fetch that has a page
            // overwrites the previously saved one.
            var popup = demandPrioritiesPage.GetPopup(0);
            await popupDataService.Save("DemandPrioritiesPopup", popup);
        }
    }
}
