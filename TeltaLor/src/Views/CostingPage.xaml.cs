/*
 * Code-behind for a page whose XAML is compiled at build time and loaded on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CostingPage : ContentPageBase
    {
        public CostingPage()
        {
            // Creates the controls from the XAML, so named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
