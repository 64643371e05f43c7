/*
 * Resource dictionary compiled from XAML, so its entries come from the paired markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Sizes : ResourceDictionary
    {
        public Sizes()
        {
            // Adds the markup's resources; the constructor adds nothing else.
            InitializeComponent();
        }
    }
}
