/*
 * Sends a "ForceLandscape" orientation message through MessagingCenter each time the page appears
 * and "ForcePortrait" each time it disappears, for whatever subscribers handle those messages.
 */
using TeltaLor.Views;
using Xamarin.Forms;

namespace TeltaLor.Utils
{
    public class ForcedLandscapePage : ContentPageBase
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send(new OrientationMessage(), "ForceLandscape");
        }
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Send(new OrientationMessage(), "ForcePortrait");
        }
    }
}
