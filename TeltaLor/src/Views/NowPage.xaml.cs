/*
 * Code-behind for a page whose XAML markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NowPage : ContentPageBase
    {
        public NowPage()
        {
            // Builds the controls declared in the XAML; run it before touching them.
            InitializeComponent();
        }
    }
}
