/*
 * Code-behind for a XAML-compiled page whose refresh button runs the bound view model's loader
 * refresh command.
 */
using System;

using TeltaLor.ViewModels;

using Xamarin.Forms.Xaml;

namespace TeltaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DemandPrioritiesPage : ContentPageBase
    {
        public DemandPrioritiesPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The click does nothing if the binding context is another type or the loader or command
        /// is null.
        /// </summary>
        private void RefreshButton_OnClicked(object sender, EventArgs e)
            => (BindingContext as DemandPrioritiesPageViewModel)?.Loader
                                                                 ?.RefreshCommand
                                                                ?.Execute(null);
    }
}
