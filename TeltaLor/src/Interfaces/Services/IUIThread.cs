using System.Threading.Tasks;

namespace TeltaLor.Interfaces.Services
{
    /// <summary>
    /// Waits on the platform's main thread, so work after the wait may touch the views.
    /// </summary>
    public interface IUIThread
    {
        Task Delay(int milliseconds);
    }
}
