/*
 * Keeps an observable list of demand limit view models in step with a cached demand limits page
 * fetched from the API for the current gateway. GetDemandLimits reads the page from Storage under
 * the key "DemandLimits", fetching it remotely on a miss or after the five-second expiry. Each
 * page it yields is passed to UpdateDemandLimits, which replaces the list contents when the page
 * reports success. Subscribers watch the list through Connect, and a logout empties it.
 * SetDemandProfile sends a change straight to the API and leaves both the cache and the list
 * alone.
 */
using DynamicData;
using TeltaLor.Abstractions;
using TeltaLor.Authentication;
using TeltaLor.Data;
using TeltaLor.Domain.Models;
using TeltaLor.ViewModels.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using static TeltaLor.Async.AsyncHelpers;
using TeltaLor.Resources;
using TeltaLor.Services.Api;
using TeltaLor.Utils;
using Fusillade;

namespace TeltaLor.Services
{
    public class DemandLimitsService : ApiServiceBase, IDemandLimitsService
    {
        private readonly IAuthenticationService authenticationService;
        private readonly IPopupDataService popupDataService;
        private readonly IEnergyDataService energyDataService;

        /// <summary>
        /// Backing store for Connect: it is only ever cleared and refilled as a whole, on each
        /// successful page and on logout, never edited item by item.
        /// </summary>
        private readonly SourceList<DemandLimitViewModel> demandLimits = new SourceList<DemandLimitViewModel>();
        /// <summary>
        /// Added to the current time when a page is stored, so a stored page is reused for up to
        /// five seconds.
        /// </summary>
        private readonly TimeSpan demandLimitsExpiry = TimeSpan.FromSeconds(5);

        public DemandLimitsService(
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

            // Any false value from LoggedIn empties the list, so subscribers hold no limits once
            // the user is logged out.
            this.authenticationService.LoggedIn.Subscribe((bool loggedIn) => 
            {
                if (!loggedIn)
                {
                    demandLimits.Clear();
                }
            });
        }

        public IObservable<IChangeSet<DemandLimitViewModel>> Connect()
            => demandLimits.Connect();

        public async Task<DemandLimitPage> GetDemandLimits(Priority priority = Priority.UserInitiated, bool forceRefresh = false)
        {
            // With forceRefresh true the stored entry is dropped first, so the fetch below has to
            // go to the API.
            await Storage.RemoveIfForced(forceRefresh, "DemandLimits");

            // UpdateDemandLimits runs on the page whether it came from the cache or from the API,
            // so a cached page also refreshes the list.
            return await Storage
                .GetOrFetchObject("DemandLimits", () => GetRemoteDemandLimits(priority), DateTime.Now.Add(demandLimitsExpiry))
                .Do(UpdateDemandLimits);
        }

        private void UpdateDemandLimits(DemandLimitPage demandLimitPage)
        {
            // A null page, or one whose Success is false or unset, leaves the current list
            // untouched.
            if (demandLimitPage?.Success != true)
            {
                return;
            }

            // The counter is captured by the Select lambda and advanced as AddRange enumerates the
            // query, so rows get months in order; for example, three rows become months 1, 2 and
            // 3.
            int month = 1;
            var demandLimitViewModels = demandLimitPage.Limits.Select((double[] value) => value.ToDemandLimit(month++));

            // Clearing before adding makes the new rows replace the old ones instead of being
            // appended.
            demandLimits.Clear();
            demandLimits.AddRange(demandLimitViewModels);
        }

        private async Task<DemandLimitPage> GetRemoteDemandLimits(Priority priority)
        {
            // The gateway id is fetched on every remote call, before the request is built.
            var apiChannel = GetChannel(priority);
            var gatewayId = await energyDataService.GetGatewayId();

            var apiTask = apiChannel.GetDemandLimits(gatewayId.ToString());
            // Retry wraps the API call first, then the internet check wraps the retrying task; the
            // await happens inside the try, so failures from either reach the catch.
            var taskWithInternetCheck = ExecuteTaskWithInternetCheck(ExecuteTaskWithRetry(apiTask));

            try
            {
                var response = await taskWithInternetCheck;
                await SavePopups(response?.DemandLimitPage);

                // A failed response with no page is turned into a page carrying the response's
                // failure data, so callers receive a page with Success set. Any other page is
                // marked as successful; no response, or no page on success, gives null.
                if (response?.DemandLimitPage == null && response?.Success == false)
                {
                    response.DemandLimitPage = response.CopySimple<DemandLimitPage>();
                }
                else if (response?.DemandLimitPage != null)
                {
                    response.DemandLimitPage.Success = true;
                }

                return response?.DemandLimitPage;
            }
            catch (Exception ex) when (ex is Refit.ApiException || ex is TimeoutException)
            {
                // Only Refit API errors and timeouts are caught; they are reported and become a
                // failed page with a user-facing message, while any other exception reaches the
                // caller.
                ErrorReportingService.TrackError(ex);

                return new DemandLimitPage()
                {
                    Success = false,
                    Message = AppResource.IssueContactingTeltaLorServices
                };
            }
        }

        private async Task SavePopups(DemandLimitPage demandLimitPage)
        {
            // Runs on the page as the API returned it, before any failure page is built, so a
            // response with no page saves no popup.
            if (demandLimitPage == null)
            {
                return;
            }

            var popup = demandLimitPage.GetPopup(0);
            await popupDataService.Save("DemandLimitsPopup", popup);
        }

        public async Task<Simple> SetDemandProfile(SetDemandProfileRequest request, Priority priority = Priority.UserInitiated)
        {
            // No catch here: exceptions reach the caller, and neither the cache nor the list is
            // changed by a successful call.
            var apiTask = GetChannel(priority).SetDemandProfile(request);
            return await ExecuteTaskWithInternetCheck(ExecuteTaskWithRetry(apiTask));
        }
    }
}
