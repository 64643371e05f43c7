using System.Threading.Tasks;

namespace TeltaLor.Services
{
    /// <summary>
    /// Tells whether the portal can be reached.
    /// </summary>
    public interface IConnectivityService
    {
        Task<bool> IsInternetAvailable();
    }
}
