/*
 * Explicitly implements the listener interface's BindingContext by forwarding reads and writes to
 * the view's inherited binding context.
 */
using Syncfusion.SfChart.XForms;
using TeltaLor.Domain.Models;
using TeltaLor.ViewModels;
using Xamarin.Forms;

namespace TeltaLor.Views.Solar
{
    public partial class ThisMonthSolarPage : ContentView, IFullscreenChartTabListener
    {
        /// <summary>
        /// Reached only through the interface reference, so both access paths share one context.
        /// </summary>
        object IFullscreenChartTabListener.BindingContext
        {
            get => base.BindingContext;
            set => base.BindingContext = value;
        }
    }
}
