/*
 * Builds its layout from XAML and hands out the root grid through the get-only LayoutGrid
 * property.
 */
using TeltaLor.ViewModels;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views.Solar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThisMonthSolarPage : ContentView, IFullscreenChartTabListener
    {
        public ThisMonthSolarPage()
        {
            InitializeComponent();

            // RootGrid is assigned inside InitializeComponent, so this must come after it, or
            // LayoutGrid stays null.
            LayoutGrid = RootGrid;
        }

        public Grid LayoutGrid { get; }
    }
}
