using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms.Xaml;

namespace TeltaLor.HCControls
{
    /// <summary>
    /// Shows the PopupViewModel it is bound to: its title as the header, then its image, text and,
    /// when asked, its timestamp.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationPopup : SfPopupLayout
    {
        public InformationPopup()
        {
            InitializeComponent();
        }
    }
}
