using System;
using System.Globalization;
using System.Windows.Input;
using Syncfusion.XForms.Buttons;
using TeltaLor.ViewModels.Entities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.HCControls
{
    /// <summary>
    /// One thermostat of the control page, bound to its ThermostatViewModel: name, current
    /// temperature, mode, and heat and cool set points that step by one degree within
    /// TemperatureMinimum and TemperatureMaximum, the cool set point staying SetPointGap above the
    /// heat one. Shows when the thermostat is shed, and Cancel while its schedule is overridden.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThermostatControl : ContentView
    {
        /// <summary>
        /// The least distance between the heat and cool set points, as the server and the schedule
        /// editor keep it.
        /// </summary>
        public const double SetPointGap = 3;

        public static readonly BindableProperty TemperatureMaximumProperty = BindableProperty.Create(nameof(TemperatureMaximum), typeof(double), typeof(ThermostatControl), 90d);
        public static readonly BindableProperty TemperatureMinimumProperty = BindableProperty.Create(nameof(TemperatureMinimum), typeof(double), typeof(ThermostatControl), 60d);
        public static readonly BindableProperty IsBeingShedProperty = BindableProperty.Create(nameof(IsBeingShed), typeof(bool), typeof(ThermostatControl));
        public static readonly BindableProperty CancelOverrideCommandProperty = BindableProperty.Create(nameof(CancelOverrideCommand), typeof(ICommand), typeof(ThermostatControl));
        public static readonly BindableProperty ScheduleOverrideActiveProperty = BindableProperty.Create(nameof(ScheduleOverrideActive), typeof(bool), typeof(ThermostatControl));

        public ThermostatControl()
        {
            IncreaseHeatCommand = new Command(() => ChangeHeat(1));
            DecreaseHeatCommand = new Command(() => ChangeHeat(-1));
            IncreaseCoolCommand = new Command(() => ChangeCool(1));
            DecreaseCoolCommand = new Command(() => ChangeCool(-1));
            InitializeComponent();
            ModeSegment.ItemsSource = Enum.GetNames(typeof(ThermostatMode));
            ModeSegment.SetBinding(SfSegmentedControl.SelectedIndexProperty, nameof(ThermostatViewModel.Mode), BindingMode.TwoWay, new ModeIndexConverter());
        }

        public double TemperatureMaximum
        {
            get => (double)GetValue(TemperatureMaximumProperty);
            set => SetValue(TemperatureMaximumProperty, value);
        }

        public double TemperatureMinimum
        {
            get => (double)GetValue(TemperatureMinimumProperty);
            set => SetValue(TemperatureMinimumProperty, value);
        }

        public bool IsBeingShed
        {
            get => (bool)GetValue(IsBeingShedProperty);
            set => SetValue(IsBeingShedProperty, value);
        }

        public ICommand CancelOverrideCommand
        {
            get => (ICommand)GetValue(CancelOverrideCommandProperty);
            set => SetValue(CancelOverrideCommandProperty, value);
        }

        public bool ScheduleOverrideActive
        {
            get => (bool)GetValue(ScheduleOverrideActiveProperty);
            set => SetValue(ScheduleOverrideActiveProperty, value);
        }

        public ICommand IncreaseHeatCommand { get; }
        public ICommand DecreaseHeatCommand { get; }
        public ICommand IncreaseCoolCommand { get; }
        public ICommand DecreaseCoolCommand { get; }

        /// <summary>
        /// A step never leaves the limits, and raising heat never brings it within SetPointGap of
        /// cool; a value already outside may still step back toward them.
        /// </summary>
        void ChangeHeat(int step)
        {
            if (!(BindingContext is ThermostatViewModel thermostat)) return;
            var value = (thermostat.HeatTemperature ?? TemperatureMinimum) + step;
            if (step > 0 ? value > TemperatureMaximum : value < TemperatureMinimum) return;
            if (step > 0 && value + SetPointGap > thermostat.CoolTemperature) return;
            thermostat.HeatTemperature = value;
        }

        void ChangeCool(int step)
        {
            if (!(BindingContext is ThermostatViewModel thermostat)) return;
            var value = (thermostat.CoolTemperature ?? TemperatureMaximum) + step;
            if (step > 0 ? value > TemperatureMaximum : value < TemperatureMinimum) return;
            if (step < 0 && value - SetPointGap < thermostat.HeatTemperature) return;
            thermostat.CoolTemperature = value;
        }

        /// <summary>
        /// The mode segments are in ThermostatMode's order.
        /// </summary>
        class ModeIndexConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
                value is ThermostatMode mode ? (int)mode : -1;

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
                value is int index && Enum.IsDefined(typeof(ThermostatMode), index) ? (ThermostatMode)index : Binding.DoNothing;
        }
    }
}
