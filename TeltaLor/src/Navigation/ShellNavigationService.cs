using System;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TeltaLor.Navigation
{
    [SuppressMessage("ReSharper", "RedundantStringFormatCall")]
    public class ShellNavigationService : INavigationService
    {
        readonly BehaviorSubject<string> currentRoute = new BehaviorSubject<string>(string.Empty);
        public BehaviorSubject<string> CurrentRoute { get; }

        public ShellNavigationService()
        {
            CurrentRoute = currentRoute;
        }

        public async Task NavigateAndReset(string route)
        {
            // The "//" prefix makes the route absolute, which replaces the navigation stack
            // instead of pushing onto it. The subject receives the route without the prefix.
            await Shell.Current.GoToAsync($"//{route}");
            // Published only after GoToAsync completes, so a failed navigation never updates
            // CurrentRoute.
            currentRoute.OnNext(route); // just pass the route as passed in
        }

        public async Task Navigate(string route)
        {
            // Shell gets "" for a null route, but subscribers still receive the null.
            await Shell.Current.GoToAsync(route ?? "");
            currentRoute.OnNext(route); // just pass the route as passed in
        }

        public async Task Navigate(string route, string parameters)
        {
            // Only the bare route is published. The query string does not reach CurrentRoute.
            await Shell.Current.GoToAsync(route + "?" + parameters);
            currentRoute.OnNext(route); // just pass the route as passed in
        }
        
        public async Task GoToAsync(string route)
        {
            await Shell.Current.GoToAsync(route);
            currentRoute.OnNext(route); // just pass the route as passed in
        }
    }
}
