/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage
    {

        /// <summary>
        /// Builds the page from its XAML markup before it is shown.
        /// </summary>
        public NotificationsPage() => InitializeComponent();

    }
}
