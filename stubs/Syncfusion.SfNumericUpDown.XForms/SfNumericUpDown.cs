// Stand-in for Syncfusion.SfNumericUpDown.XForms (paid, not served here): Value stays within
// Minimum..Maximum and StepUp/StepDown do what the spin buttons do; nothing is drawn.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfNumericUpDown.XForms
{
    // Theme keys (SfNumericUpDownButtonForegroundColor) the app merges into its resources.
    public class SfNumericUpDownStyles : ResourceDictionary { }

    public enum SpinButtonAlignment { Both }

    public class SfNumericUpDown : View
    {
        public static readonly BindableProperty MinimumProperty = Create(nameof(Minimum), double.MinValue, OnRangeChanged);
        public static readonly BindableProperty MaximumProperty = Create(nameof(Maximum), double.MaxValue, OnRangeChanged);
        public static readonly BindableProperty TextColorProperty = Create(nameof(TextColor), Color.Default);
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(SfNumericUpDown),
            0d, BindingMode.TwoWay, coerceValue: (b, v) => ((SfNumericUpDown)b).Clamp((double)v));

        static BindableProperty Create<T>(string name, T defaultValue, BindableProperty.BindingPropertyChangedDelegate changed = null) =>
            BindableProperty.Create(name, typeof(T), typeof(SfNumericUpDown), defaultValue, propertyChanged: changed);

        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double StepValue { get; set; } = 1;
        public int MaximumDecimalDigits { get; set; } = 2;
        /// <summary>
        /// SpinButtonAlignment and TextAlignment are only stored. Nothing is drawn here, so neither
        /// one places the buttons or the text as it does in the real control.
        /// </summary>
        public SpinButtonAlignment SpinButtonAlignment { get; set; }
        public TextAlignment TextAlignment { get; set; }

        // The spin buttons: one step, rounded to MaximumDecimalDigits, kept within the limits.
        public void StepUp() => Value = Math.Round(Value + StepValue, MaximumDecimalDigits);

        public void StepDown() => Value = Math.Round(Value - StepValue, MaximumDecimalDigits);

        double Clamp(double value) => Math.Max(Minimum, Math.Min(Maximum, value));

        static void OnRangeChanged(BindableObject view, object oldValue, object newValue)
        {
            var self = (SfNumericUpDown)view;
            self.Value = self.Clamp(self.Value);
        }
    }
}
