/*
 * Reports internet reachability by awaiting the API's unauthenticated health check: a completed
 * call means available, and any exception, whatever its cause, means unavailable.
 */
using System;
using System.Threading.Tasks;
using TeltaLor.Domain.Models;
using TeltaLor.Services.Api;
using TeltaLor.Utils;

namespace TeltaLor.Services
{
    public class ConnectivityService : IConnectivityService
    {
        private readonly IJalnoliaApiService apiService;

        public ConnectivityService(IJalnoliaApiService apiService = null)
        {
            // The stored service is whatever Locate returns for the argument, including when the
            // argument is the null default.
            this.apiService = apiService.Locate();
        }

        public async Task<bool> IsInternetAvailable()
        {
            try
            {
                await apiService.Unauthenticated.HealthCheck();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
