using System;
using System.Threading.Tasks;
using TeltaLor.Interfaces.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(TeltaLor.Services.UIThread))]

namespace TeltaLor.Services
{
    /// <summary>
    /// IUIThread through the platform's timer, which calls back on the main thread.
    /// </summary>
    public class UIThread : IUIThread
    {
        public Task Delay(int milliseconds)
        {
            var done = new TaskCompletionSource<bool>();
            Device.StartTimer(TimeSpan.FromMilliseconds(milliseconds), () =>
            {
                done.SetResult(true);
                return false;
            });
            return done.Task;
        }
    }
}
