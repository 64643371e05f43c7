// Stand-in for Syncfusion.SfProgressBar.XForms (paid, not served here): a linear progress bar that
// holds whether it is indeterminate; nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    // Theme keys (SyncPrimaryColor, SfProgressBarTrackColor) the app merges into its resources.
    public class SfProgressBarStyles : ResourceDictionary { }

    public class SfLinearProgressBar : View
    {
        public static readonly BindableProperty IsIndeterminateProperty =
            BindableProperty.Create(nameof(IsIndeterminate), typeof(bool), typeof(SfLinearProgressBar), false);

        public bool IsIndeterminate { get => (bool)GetValue(IsIndeterminateProperty); set => SetValue(IsIndeterminateProperty, value); }
    }
}
