/*
 * A content view that loads its XAML layout, then exposes the root grid through the read-only
 * LayoutGrid property.
 */
using TeltaLor.ViewModels.Solar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views.Solar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LastMonthSolarPage : ContentView, IFullscreenChartTabListener
    {
        public LastMonthSolarPage()
        {
            InitializeComponent();
            // Must come after InitializeComponent, which assigns RootGrid; before that call the
            // field is still null.
            LayoutGrid = RootGrid;
        }

        public Grid LayoutGrid { get; }
    }
}
