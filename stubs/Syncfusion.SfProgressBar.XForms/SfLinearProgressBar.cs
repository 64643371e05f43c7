// Stand-in for Syncfusion.SfProgressBar.XForms (paid, not served here): a linear progress bar whose
// Progress stays within Minimum..Maximum; nothing is drawn.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.ProgressBar
{
    // Theme keys (SyncPrimaryColor, SfProgressBarTrackColor) the app merges into its resources.
    public class SfProgressBarStyles : ResourceDictionary { }

    public class SfLinearProgressBar : View
    {
        public static readonly BindableProperty MinimumProperty = Create(nameof(Minimum), 0d, OnRangeChanged);
        public static readonly BindableProperty MaximumProperty = Create(nameof(Maximum), 100d, OnRangeChanged);
        public static readonly BindableProperty IsIndeterminateProperty = Create(nameof(IsIndeterminate), false);
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double),
            typeof(SfLinearProgressBar), 0d, coerceValue: (b, v) => ((SfLinearProgressBar)b).Clamp((double)v));

        static BindableProperty Create<T>(string name, T defaultValue, BindableProperty.BindingPropertyChangedDelegate changed = null) =>
            BindableProperty.Create(name, typeof(T), typeof(SfLinearProgressBar), defaultValue, propertyChanged: changed);

        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
        public bool IsIndeterminate { get => (bool)GetValue(IsIndeterminateProperty); set => SetValue(IsIndeterminateProperty, value); }

        double Clamp(double value) => Math.Max(Minimum, Math.Min(Maximum, value));

        static void OnRangeChanged(BindableObject bar, object oldValue, object newValue)
        {
            var self = (SfLinearProgressBar)bar;
            self.Progress = self.Clamp(self.Progress);
        }
    }
}
