/*
 * Builds the view from its XAML, exposes its root grid as LayoutGrid, and routes the
 * IFullscreenChartTabListener binding context to the view's own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TeltaLor.Markup.Extensions;
using TeltaLor.ViewModels.Entities;

namespace TeltaLor.Views.Thermal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LastMonthThermalPage : ContentView, IFullscreenChartTabListener
    {	
    	public LastMonthThermalPage ()
    	{
            InitializeComponent();

            // Runs after InitializeComponent, which fills RootGrid, because the get-only
            // LayoutGrid can only be set in the constructor.
            LayoutGrid = RootGrid;
    	}

        public Grid LayoutGrid { get; }

        /// <summary>
        /// Setting this through the interface rebinds the whole view.
        /// </summary>
        object IFullscreenChartTabListener.BindingContext
        {
            get => BindingContext;
            set => BindingContext = value;
        }
    }
}
