/*
 * Builds the shell's flyout: the constructor binds the menu service's item stream, posted to the
 * main thread, into a read-only list, then asks the service to load its items and sets up the
 * navigate and logout commands. Selected is set from outside through
 * SynchronizeSelectedWithNavigationService, which matches the navigation service's current route
 * against each item's Target.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DynamicData;
using MvvmHelpers.Commands;
using TeltaLor.Authentication;
using TeltaLor.Navigation;
using TeltaLor.Utils;
using Xamarin.Essentials;

namespace TeltaLor.ViewModels
{
    /// <summary>
    /// The flyout's menu items, the selected one, the app version, and the navigate and logout
    /// commands.
    /// </summary>
    public class AppShellViewModel : ViewModelBase
    {
        private readonly IAuthenticationService authenticationService;
        private readonly ReadOnlyObservableCollection<FlyoutItemViewModel> navigationMenuItems;
        private FlyoutItemViewModel selected;

        public AppShellViewModel(
            IFlyoutMenuItemsService flyoutMenuItemsService = null,
            IAuthenticationService authenticationService = null,
            INavigationService navigationService = null) : base(navigationService)
        {
            this.authenticationService = authenticationService.Locate();
            flyoutMenuItemsService = flyoutMenuItemsService.Locate();

            flyoutMenuItemsService.Connect()
                .ObserveOnMainThread()
                .Bind(out navigationMenuItems)
                .Subscribe();
            flyoutMenuItemsService.LoadMenuItems();

            NavigateCommand = new AsyncCommand<string>(route => NavigationService.NavigateAndReset(route));
            // The lambda reads the field, not the parameter of the same name, so it uses the
            // instance that Locate returned.
            LogoutCommand = new AsyncCommand(() => this.authenticationService.Logout());
        }

        public ReadOnlyObservableCollection<FlyoutItemViewModel> NavigationMenuItems => navigationMenuItems;

        public FlyoutItemViewModel Selected
        {
            get => selected;
            set => SetProperty(ref selected, value);
        }

        public string CurrentVersion => VersionTracking.CurrentVersion;

        public AsyncCommand<string> NavigateCommand { get; }

        public AsyncCommand LogoutCommand { get; }

        /// <summary>
        /// Selects the menu item of the page the navigation service last went to.
        /// </summary>
        public void SynchronizeSelectedWithNavigationService()
        {
            var route = NavigationService.CurrentRoute.Value;
            // The first item whose Target is a prefix of the route wins, and items without a
            // Target are skipped: for route "//energy/lastmonth", a "//energy" item listed before
            // a "//energy/lastmonth" item is the one selected. With no match, Selected falls back
            // to the default, which clears the selection.
            Selected = NavigationMenuItems.FirstOrDefault(item => item.Target != null && route.StartsWith(item.Target));
        }
    }
}
