/*
 * Routes the thermostat-schedules flyout entry by fetching the thermostat list: exactly one
 * thermostat opens its schedules page directly, other results use generic flyout navigation, and a
 * failed fetch resyncs the selection and shows an error toast.
 */
using Fusillade;
using TeltaLor.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TeltaLor
{
    public partial class AppShell : Shell
    {
        private async Task NavigateToThermostatSchedules(FlyoutItemViewModel flyoutItemViewModel)
        {
            var thermostatsResult = await thermostatService.GetThermostats(Priority.UserInitiated, false);
            if (thermostatsResult.Success)
            {
                var thermostats = thermostatsResult?.Thermostats?.ToList();
                // A null list or any count other than one, including zero, takes the fallback
                // path; for example, two thermostats lead to NavigateToTarget.
                if (thermostats != null && thermostats.Count == 1)
                {
                    var firstThermostat = thermostats.FirstOrDefault();
                    // Builds a route such as ThermostatSchedulesPage?id=42, carrying the
                    // thermostat Id as a query parameter.
                    var uri = string.Format("{0}?id={1}", "ThermostatSchedulesPage", firstThermostat?.Id);
                    await ((AppShellViewModel)BindingContext).NavigateCommand.ExecuteAsync(uri);
                }
                else
                    await NavigateToTarget(flyoutItemViewModel);
            }
            else
            {
                ((AppShellViewModel)BindingContext).SynchronizeSelectedWithNavigationService();
                dialogsService.ShowErrorToast(thermostatsResult.Message);
            }
        }
    }
}
