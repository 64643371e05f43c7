/*
 * Base page that turns on iOS safe-area layout and forwards appearing and disappearing to the
 * bound ViewModelBase as navigation hooks for the view model.
 */
using TeltaLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace TeltaLor.Views
{
    public class ContentPageBase : ContentPage
    {
        public ContentPageBase()
        {
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            (this.BindingContext as ViewModelBase)?.OnNavigatedTo();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (this.BindingContext as ViewModelBase)?.OnNavigatedFrom();
        }
    }
}
