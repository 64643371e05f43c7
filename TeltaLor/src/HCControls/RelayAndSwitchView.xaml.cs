using TeltaLor.Domain.Models;
using TeltaLor.Resources;
using TeltaLor.Services;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Entities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.HCControls
{
    /// <summary>
    /// One relay or switch: name, shed mark, current load in kW and an on/off switch. Turning the
    /// switch sends the new state through the bound RelayAndSwitchViewModel; a failure puts it
    /// back and shows the "issue updating switch" toast.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RelayAndSwitchView : ContentView
    {
        public static readonly BindableProperty NameProperty = BindableProperty.Create(nameof(Name), typeof(string), typeof(RelayAndSwitchView));
        public static readonly BindableProperty IsBeingShedProperty = BindableProperty.Create(nameof(IsBeingShed), typeof(bool), typeof(RelayAndSwitchView));
        public static readonly BindableProperty CurrentLoadProperty = BindableProperty.Create(nameof(CurrentLoad), typeof(double?), typeof(RelayAndSwitchView));
        public static readonly BindableProperty IsOnProperty = BindableProperty.Create(nameof(IsOn), typeof(bool), typeof(RelayAndSwitchView), defaultBindingMode: BindingMode.TwoWay);

        public RelayAndSwitchView()
        {
            InitializeComponent();
        }

        public string Name
        {
            get => (string)GetValue(NameProperty);
            set => SetValue(NameProperty, value);
        }

        public bool IsBeingShed
        {
            get => (bool)GetValue(IsBeingShedProperty);
            set => SetValue(IsBeingShedProperty, value);
        }

        public double? CurrentLoad
        {
            get => (double?)GetValue(CurrentLoadProperty);
            set => SetValue(CurrentLoadProperty, value);
        }

        public bool IsOn
        {
            get => (bool)GetValue(IsOnProperty);
            set => SetValue(IsOnProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is RelayAndSwitchViewModel viewModel) viewModel.IsInitialLoad = false;
        }

        /// <summary>
        /// The switch also follows IsOn; only a change that differs from IsOn is the user's.
        /// </summary>
        async void StateSwitch_OnToggled(object sender, ToggledEventArgs e)
        {
            if (e.Value == IsOn || !(BindingContext is RelayAndSwitchViewModel viewModel)) return;

            IsOn = e.Value;
            viewModel.IsBusy = true;
            StateSwitch.IsEnabled = false;
            var result = await viewModel.SetSwitchStatus(e.Value);
            viewModel.IsBusy = false;
            StateSwitch.IsEnabled = true;

            var dialogsService = ((IDialogsService)null).Locate();
            if (result?.Success == true)
            {
                dialogsService.ShowResultToast(new Simple { Success = true, Message = result.Message ?? string.Empty });
                return;
            }

            IsOn = !e.Value;
            // No result means there was no connection, which has its own toast.
            if (result != null) dialogsService.ShowErrorToast(AppResource.IssueUpdatingSwitch);
        }
    }
}
