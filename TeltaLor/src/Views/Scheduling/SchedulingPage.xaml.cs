/*
 * Page code-behind that turns a tapped thermostat row into a call to the bound
 * SchedulingPageViewModel's OpenScheduleCommand, with that thermostat as the parameter.
 */
using Syncfusion.ListView.XForms;
using TeltaLor.ViewModels.Entities;
using TeltaLor.ViewModels.Scheduling;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views.Scheduling
{
    /// <summary>
    /// The Scheduling route: lists the site's thermostats; tapping one opens its schedules.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchedulingPage : ContentPageBase
    {
        public SchedulingPage()
        {
            InitializeComponent();
        }

        private void ThermostatsList_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Rows holding another type, or a binding context that is not that view model, leave
            // the tap unhandled.
            if (e.ItemData is ThermostatViewModel thermostat)
            {
                (BindingContext as SchedulingPageViewModel)?.OpenScheduleCommand.Execute(thermostat);
            }
        }
    }
}
