/*
 * Code-behind for a content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.HCControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NoDataAvailableView : ContentView
	{
		public NoDataAvailableView()
		{
			// Builds the XAML-declared child elements; they don't exist before this call.
			InitializeComponent();
		}
	}
}
