using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace TeltaLor.Navigation
{
    /// <summary>
    /// Navigates the Shell and publishes each route it goes to.
    /// </summary>
    public interface INavigationService
    {
        BehaviorSubject<string> CurrentRoute { get; }
        Task NavigateAndReset(string route);
        Task Navigate(string route);
        Task Navigate(string route, string parameters);
        Task GoToAsync(string route);
    }
}
