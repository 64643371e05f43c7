/*
 * Exposes display orientation changes as a hot observable and reads the current display info on
 * demand. The constructor builds a Create-based stream that attaches a MainDisplayInfoChanged
 * handler on the main thread, then publishes and connects it, so the handler is attached once,
 * when the object is built.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Xamarin.Essentials;

namespace TeltaLor.Display
{
    public class DeviceDisplayImpl : IDeviceDisplay
    {
        private readonly IObservable<DisplayOrientation> orientationChanges;

        public DeviceDisplayImpl(IScheduler scheduler)
        {
            orientationChanges = Observable.Create<DisplayOrientation>(new Func<IObserver<DisplayOrientation>, IDisposable>(o =>
            {
                // SubscribeOn runs this subscription on scheduler, and the handler attachment is
                // then posted to the main thread.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    DeviceDisplay.MainDisplayInfoChanged += (sender, args) => { o.OnNext(args.DisplayInfo.Orientation); };
                });
                return Disposable.Create(() => { });
            }));
            // Subscribers see only changes after they subscribe; GetCurrentOrientation supplies
            // the starting value.
            Orientation = orientationChanges.SubscribeOn(scheduler).Publish();
            Orientation.Connect();
        }

        public IConnectableObservable<DisplayOrientation> Orientation { get; }

        public DisplayInfo GetDisplayInfo() => DeviceDisplay.MainDisplayInfo;

        public DisplayOrientation GetCurrentOrientation() => DeviceDisplay.MainDisplayInfo.Orientation;
    }
}
