// Stand-in for SfEffectsView of Syncfusion.Core.XForms (paid, not served here): a ContentView holding the
// ripple and selection settings the flyout item template sets; no ripple is drawn.
using Xamarin.Forms;

namespace Syncfusion.XForms.EffectsView
{
    public class SfEffectsView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = Create(nameof(CornerRadius), default(Thickness));
        public static readonly BindableProperty FadeOutRippleProperty = Create(nameof(FadeOutRipple), false);
        public static readonly BindableProperty IsSelectedProperty = Create(nameof(IsSelected), false);
        public static readonly BindableProperty RippleAnimationDurationProperty = Create(nameof(RippleAnimationDuration), 0d);
        public static readonly BindableProperty SelectionColorProperty = Create(nameof(SelectionColor), Color.Default);

        static BindableProperty Create<T>(string name, T defaultValue) =>
            BindableProperty.Create(name, typeof(T), typeof(SfEffectsView), defaultValue);

        public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public bool FadeOutRipple { get => (bool)GetValue(FadeOutRippleProperty); set => SetValue(FadeOutRippleProperty, value); }
        /// <summary>
        /// Only the flag is stored and nothing shows SelectionColor, whereas Syncfusion's view
        /// fills with SelectionColor while IsSelected is true.
        /// </summary>
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
        public Color SelectionColor { get => (Color)GetValue(SelectionColorProperty); set => SetValue(SelectionColorProperty, value); }

        public double RippleAnimationDuration
        {
            get => (double)GetValue(RippleAnimationDurationProperty);
            set => SetValue(RippleAnimationDurationProperty, value);
        }
    }
}
