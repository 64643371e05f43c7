/*
 * Asks the user to confirm a demand-control switch change in a popup before a completed change is
 * forwarded to the view model. While the popup is open the switch is busy; accepting clears busy,
 * and declining restores the old value and cancels the change.
 */
using TeltaLor.Resources;
using TeltaLor.Services;
using TeltaLor.Utils;
using TeltaLor.ViewModels;
using Sharpnado.TaskLoaderView;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views
{
	/// <summary>
	/// XAML partial class for ThermostatsControlPage
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ThermostatsControlPage : ContentView
	{
		readonly IPopupService popupService;

		public TaskLoaderView TaskLoaderView { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ThermostatsControlPage" /> class.
		/// </summary>
		public ThermostatsControlPage()
			: this(null)
		{
		}

		public ThermostatsControlPage(IPopupService popupService = null)
		{
			// The parameterless constructor reaches here with null, so Locate is applied to a null
			// argument.
			this.popupService = popupService.Locate();
			this.InitializeComponent();
			this.TaskLoaderView = LoaderView;
		}

		void DemandControlSwitch_OnStateChanging(object sender, SwitchStateChangingEventArgs e)
		{
			this.DemandControlSwitch.IsBusy = true;
			var confirmMessage = e.NewValue == true ? AppResource.DemandControlEnable : AppResource.DemandControlDisable;
			// The lambda captures these event args so Decline can read OldValue and set Cancel on
			// them.
			this.popupService.ShowConfirmation(confirmMessage, Accept, () => Decline(e), AppResource.AreYouSureYouWantToProceed);
		}

		void Accept()
		{
			this.DemandControlSwitch.IsBusy = false;
		}

		void Decline(SwitchStateChangingEventArgs e)
		{
			// The switch is reset to its previous state before the change is cancelled.
			this.DemandControlSwitch.IsOn = e.OldValue;
			e.Cancel = true;
			this.DemandControlSwitch.IsBusy = false;
		}

		void DemandControlSwitch_OnStateChanged(object sender, SwitchStateChangedEventArgs e)
		{
			// Any other binding context is ignored, and Value throws if NewValue has no value.
			if (this.BindingContext is ThermostatsControlPageViewModel vm)
				vm.SetDemandControl(e.NewValue.Value);
		}
	}
}
