/*
 * Resolves the API, connectivity, storage and error-reporting dependencies for API-backed services
 * and gives them three helpers: pick an HTTP channel by priority, await a task only when the
 * internet is available, and wrap a task in a Polly retry policy. Subclasses build the request
 * task, pass it through ExecuteTaskWithRetry and hand the result to ExecuteTaskWithInternetCheck.
 * When offline, that check shows a red toast and returns false, null or a failed Simple-derived
 * object instead of awaiting the task.
 */
using Acr.UserDialogs;
using Drawing = System.Drawing;
using Fusillade;
using TeltaLor.Abstractions;
using TeltaLor.Data;
using TeltaLor.Domain.Models;
using TeltaLor.Resources;
using TeltaLor.Utils;
using Polly;
using System;
using System.Threading.Tasks;

namespace TeltaLor.Services.Api
{
    public class ApiServiceBase
    {
        protected readonly IJalnoliaApiService ApiService;
        private readonly IConnectivityService connectivityService;
        protected readonly IErrorReportingService ErrorReportingService;
        protected readonly IDataStore Storage;
        /// <summary>
        /// Passed to RetryAsync, so the policy allows two retries after the first attempt, three
        /// runs of the delegate in all.
        /// </summary>
        protected readonly int RetryCount = 2;

        /// <summary>
        /// Each parameter defaults to null and passes through Locate before it is stored.
        /// </summary>
        protected ApiServiceBase(IJalnoliaApiService apiService = null,
                                 IConnectivityService connectivityService = null,
                                 IDataStore storage = null,
                                 IErrorReportingService errorReportingService = null)
        {
            ErrorReportingService = errorReportingService.Locate();
            ApiService = apiService.Locate();
            this.connectivityService = connectivityService.Locate();
            Storage = storage.Locate();
        }

        protected async Task<bool> IsConnected() => await connectivityService.IsInternetAvailable();

        /// <summary>
        /// Any priority other than Background gets the UserInitiated channel, not only
        /// UserInitiated itself.
        /// </summary>
        protected IJalnoliaApi GetChannel(Priority priority)
        {
            switch (priority)
            {
                case Priority.UserInitiated:
                    return ApiService.UserInitiated;
                case Priority.Background:
                    return ApiService.Background;
                default:
                    return ApiService.UserInitiated;
            }
        }

        /// <summary>
        /// Returns true only after the task completes while online, so an exception from the task
        /// reaches the caller rather than becoming false.
        /// </summary>
        protected async Task<bool> ExecuteTaskWithInternetCheck(Task task)
        {
            if (await IsConnected())
            {
                await task;
                return true;
            }

            ShowNoInternetToast();
            
            return false;
        }

        protected async Task<TResult> ExecuteTaskWithInternetCheck<TResult>(Task<TResult> task)
            where TResult : class, new()
        {
            if (await IsConnected()) return await task;

            // The offline result depends on TResult: a type derived from Simple gets a failed
            // instance carrying the no-internet message, and anything else gets null.
            return ShowNoInternetToast<TResult>();
        }

        private TResult ShowNoInternetToast<TResult>()
            where TResult : class, new()
        {
            ShowNoInternetToast();
            // IsSubclassOf is false for Simple itself, so TResult of exactly Simple falls through
            // to null.
            if (typeof(TResult).IsSubclassOf(typeof(Simple)))
                return SetSimpleMessage<TResult>();

            return default;
        }

        private static TResult SetSimpleMessage<TResult>() 
            where TResult : class, new()
        {
            // The new() constraint allows the instance to be built, and the subclass check above
            // guarantees the cast to Simple is not null.
            var simple = new TResult() as Simple;
            simple.Message = AppResource.NoInternetConnectionAvailable;
            simple.Success = false;

            return simple as TResult;
        }

        private void ShowNoInternetToast()
        {
            UserDialogs.Instance.Toast(new ToastConfig(AppResource.NoInternetConnectionAvailable)
            {
                BackgroundColor = Drawing.Color.Red,
                MessageTextColor = Drawing.Color.White
            });
        }

        protected async Task<TResult> ExecuteTaskWithRetry<TResult>(Task<TResult> task) where TResult : class
            => await Policy.Handle<Exception>()
                           .RetryAsync(RetryCount)
                           .ExecuteAsync(async () => await task);

        protected async Task ExecuteTaskWithRetry(Task task)
            => await Policy.Handle<Exception>()
                           .RetryAsync(RetryCount)
                           .ExecuteAsync(async () => await task);
    }
}
