/*
 * Hosts the app's Shell and drives its flyout menu: once the menu list loads, every group is
 * collapsed and only the Standard group is opened again. Tapping an enabled item either disables
 * an item that has no target and shows a coming-soon toast, sends the scheduling page through a
 * thermostat check, or passes the target to the view model's navigate command. Disabled items keep
 * the flyout open and cannot be selected.
 */
using TeltaLor.Navigation;
using TeltaLor.Resources;
using TeltaLor.Services;
using TeltaLor.Utils;
using TeltaLor.ViewModels;
using Syncfusion.ListView.XForms;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TeltaLor
{
    public partial class AppShell : Xamarin.Forms.Shell
    {
        private readonly INavigationService navigationService;
        private readonly IDialogsService dialogsService;
        private readonly IThermostatService thermostatService;

        public AppShell() : this(null, null, null) { }
        /// <summary>
        /// Each dependency goes through Locate, even when it is null, which is what the
        /// parameterless constructor always passes.
        /// </summary>
        public AppShell(
            IThermostatService thermostatService = null,
            IDialogsService dialogsService = null,
            INavigationService navigationService = null
        )
        {
            this.navigationService = navigationService.Locate();
            this.dialogsService = dialogsService.Locate();
            this.thermostatService = thermostatService.Locate();

            InitializeComponent();

            this.NavigationMenu.Loaded += this.NavigationMenu_Loaded;
            this.Navigating += this.OnNavigating;
            this.Navigated += this.OnNavigated;

            // This copies whatever BindingContext the shell holds after InitializeComponent, so
            // the menu's bindings resolve against the same context.
            this.NavigationMenu.BindingContext = this.BindingContext;
        }

        private void NavigationMenu_Loaded(object sender, ListViewLoadedEventArgs e)
        {
            // Collapse the appropriate (standard) Flyout Item menu group.
            this.CollapseNonStandardMenuGroups();
        }

        /// <summary>
        /// Collapsing everything first means only the Standard group stays open, whatever state the
        /// groups were in before.
        /// </summary>
        private void CollapseNonStandardMenuGroups()
        {
            // Collapse all groups first.
            this.NavigationMenu.CollapseAll();

            // Expand the standard menu group.
            var standardMenuGroup = this.NavigationMenu.DataSource.Groups
                .FirstOrDefault(g => g.Key.Equals(NavigationMenuItemKeys.Groups.Standard));

            this.NavigationMenu.ExpandGroup(standardMenuGroup);
        }

        /// <summary>
        /// NavigatingTo stays true while any awaited navigation or lookup runs, and is cleared only
        /// after the flyout has been closed.
        /// </summary>
        private async void NavigationMenu_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            var dataItem = e.ItemData as FlyoutItemViewModel;

            if (dataItem is { IsEnabled: true })
            {
                dataItem.NavigatingTo = true;

                if (dataItem?.Target == null)
                {
                    // Once an item is disabled, later taps take the else branch below, and its
                    // selection is cancelled in NavigationMenu_OnSelectionChanging.
                    dataItem.SetIsEnabled(false);
                    this.dialogsService.ShowToast(AppResource.FeatureComingSoon);
                }
                else if (dataItem.Target.Equals("SchedulingPage"))
                {
                    await HandleSchedulingNavigation(dataItem);
                }
                else
                {
                    await this.NavigateToTarget(dataItem);
                }

                this.FlyoutIsPresented = false;
                dataItem.NavigatingTo = false;
            }
            else
            {
                this.FlyoutIsPresented = true;
            }
        }

        private async Task NavigateToTarget(FlyoutItemViewModel flyoutItem)
        {
            await ((AppShellViewModel)this.BindingContext).NavigateCommand.ExecuteAsync(flyoutItem.Target);
        }

        /// <summary>
        /// A cached thermostat is used directly; otherwise one is fetched under a loading
        /// indicator. A null result skips navigation without a toast.
        /// </summary>
        private async Task HandleSchedulingNavigation(FlyoutItemViewModel flyoutItemViewModel)
        {
            // Check if Thermostat is already there
            var thermostat = this.thermostatService.CurrentThermostat;

            if (thermostat != null)
            {
                await this.NavigateToThermostatSchedules(flyoutItemViewModel);
            }
            else
            {
                try
                {
                    this.dialogsService.ShowLoading();
                    thermostat = await this.thermostatService.GetThermostatAsync();
                    if (thermostat != null)
                    {
                        await this.NavigateToThermostatSchedules(flyoutItemViewModel);
                    }
                }
                catch (Exception)
                {
                    // The catch also covers NavigateToThermostatSchedules when it runs after a
                    // fresh fetch.
                    this.dialogsService.ShowToast(AppResource.Temp_RequestingThermostatSchedule_ErrorRetrieved);
                }
            }

            // The loading indicator is hidden on every path, including the cached branch where it
            // was never shown.
            this.dialogsService.HideLoading();
        }

        /// <summary>
        /// Cancelling here keeps disabled items from ever becoming the selected menu entry.
        /// </summary>
        private void NavigationMenu_OnSelectionChanging(object sender, ItemSelectionChangingEventArgs e)
        {
            var item = e.AddedItems.FirstOrDefault() as FlyoutItemViewModel;

            if (item is { IsEnabled: false })
            {
                e.Cancel = true;
            }
        }
    }
}
