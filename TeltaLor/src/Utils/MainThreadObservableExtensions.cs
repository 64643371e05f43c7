using System;
using System.Reactive.Linq;
using Xamarin.Forms;

namespace TeltaLor.Utils
{
    public static class MainThreadObservableExtensions
    {
        /// <summary>
        /// Delivers each notification on the main thread, posted in the order it came, so bound
        /// lists change only where their views live.
        /// </summary>
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
            => Observable.Create<T>(observer => source.Subscribe(
                value => Device.BeginInvokeOnMainThread(() => observer.OnNext(value)),
                error => Device.BeginInvokeOnMainThread(() => observer.OnError(error)),
                () => Device.BeginInvokeOnMainThread(observer.OnCompleted)));
    }
}
