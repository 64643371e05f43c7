using System;
using System.Reactive.Linq;
using Xamarin.Forms;

namespace TeltaLor.Utils
{
    public static class MainThreadObservableExtensions
    {
        /// <summary>
        /// Delivers each value on the main thread, in order: at once when it comes from the main
        /// thread, posted to it otherwise. Bound lists change only where their views live.
        /// </summary>
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
            => source.Select(value => Observable.FromAsync(() => Device.InvokeOnMainThreadAsync(() => value))).Concat();
    }
}
