/*
 * A page base that sends an Unspecified orientation message when it appears and a ForcePortrait
 * message when it disappears, each before the base handler runs.
 */
using TeltaLor.Views;
using Xamarin.Forms;

namespace TeltaLor.Utils
{
    public class UnspecifiedOrientationPage : ContentPageBase
    {
        protected override void OnAppearing()
        {
            MessagingCenter.Send(new OrientationMessage(), OrientationMessage.Unspecified);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Send(new OrientationMessage(), OrientationMessage.ForcePortrait);
            base.OnDisappearing();
        }
    }
}
