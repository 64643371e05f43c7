/*
 * Xamarin.Forms view that takes thermostat schedule data through a bindable property and passes it
 * to its view-model binding context. Values set through bindings reach the static change callback,
 * while the Data accessor works only on its own backing field.
 */
using TeltaLor.Domain.Models;
using TeltaLor.ViewModels.Scheduling;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views.Scheduling
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThermostatSchedulePage : ContentView
    {
        public static readonly BindableProperty DataProperty = BindableProperty.Create(nameof(Data), typeof(ThermostatScheduleData), typeof(ThermostatSchedulePage), propertyChanged: DataPropertyChanged, defaultValue: null, defaultBindingMode: BindingMode.OneWay);

        ThermostatScheduleData data;

        public ThermostatSchedulePage()
        {
            InitializeComponent();
        }

        public ThermostatScheduleData Data
        {
            get => data;
            // Only updates the field and raises PropertyChanged, so it does not reach DataProperty
            // or the view model.
            set
            {
                if (Equals(data, value))
                {
                    return;
                }

                data = value;

                OnPropertyChanged();
            }
        }

        private static void DataPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // Forwards only when the value changes; a null value, or a binding context that is not
            // the view model, leaves the view model's data as it was.
            if (bindable is ThermostatSchedulePage thermostatSchedulePage && newvalue is ThermostatScheduleData thermostatScheduleData && thermostatSchedulePage.BindingContext is ThermostatSchedulePageViewModel thermostatSchedulePageViewModel)
            {
                thermostatSchedulePageViewModel.Data = thermostatScheduleData;
            }
        }
    }
}
