using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TeltaLor.Markup.Extensions;
using TeltaLor.ViewModels;

namespace TeltaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlPage : ContentPageBase
    {
        /// <summary>
        /// The thermostats view inside the current control template (TabbedView or SingleView)
        /// </summary>
        private BindableObject thermostatsTabReference;

        public ControlPage()
        {
            // Starts on SingleView with a ControlPageViewModel binding context. TabbedView is
            // applied only when SwitchesAvailable is true.
            InitializeComponent();
        }

        /// <summary>
        /// When the refresh button in the toolbar is clicked
        /// </summary>
        /// <param name="sender">The control that was clicked (toolbar control)</param>
        /// <param name="e">The event args</param>
        /// <remarks>
        /// Executes the refresh command on the TaskLoaderView via its reference to its bindable object
        /// </remarks>
        private void RefreshButton_OnClicked(object sender, EventArgs e)
        {
            (thermostatsTabReference?.BindingContext as ThermostatsControlPageViewModel)?.Loader?.RefreshCommand?.Execute(null);
        }

        /// <inheritdoc/>
        /// <remarks>This function fetches the reference to the thermostats view (from <see cref="GetTemplateChild"/>)
        /// of the current template, for both the TabbedView and the SingleView scenario. It then sets it to the
        /// <see cref="thermostatsTabReference"/> field to use it when the user clicks on the refresh button to execute
        /// the refresh (<see cref="RefreshButton_OnClicked"/>)</remarks>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Both templates name the thermostats view "ThermostatsControlTab", so the field
            // follows whichever template is current, and this runs again when the
            // SwitchesAvailable trigger swaps in TabbedView. "LoaderView" is tried first. If
            // neither is found the field is null, and the refresh calls do nothing.
            thermostatsTabReference = GetTemplateChild("LoaderView") as BindableObject ?? GetTemplateChild("ThermostatsControlTab") as BindableObject;
        }

        /// <summary>
        /// When the page is displayed, we refresh the data from the ThermostatsControlPageViewModel
        /// </summary>
        protected override void OnAppearing()
        {
            // Reloads only if a template has already set the thermostats reference.
            base.OnAppearing();
            (thermostatsTabReference?.BindingContext as ThermostatsControlPageViewModel)?.Loader?.RefreshCommand?.Execute(null);
        }
    }
}
