/*
 * Code-behind for a Xamarin.Forms view whose layout comes entirely from its compiled XAML.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RelayAndSwitchControlPage : ContentView
	{
		public RelayAndSwitchControlPage()
		{
			// Builds the XAML-defined children, so named elements exist only after this call.
			InitializeComponent();
		}
	}
}
