// Stand-in for SfSwitch of Syncfusion.Buttons.XForms (paid, not served here): Toggle does what a tap does
// (StateChanging, which may cancel, then the new IsOn); every IsOn change raises StateChanged and the On/Off visual state.
// A StateChanging handler that sets IsBusy answers later: the change waits until IsBusy is cleared, unless cancelled by then.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum VisualType { Default }

    public class OnState { }

    public class OffState { }

    /// <summary>
    /// The colors are only stored, since the switch draws nothing; in Syncfusion's switch they
    /// paint the thumb, track and busy indicator.
    /// </summary>
    public class SwitchSettings : Element
    {
        public static readonly BindableProperty ThumbColorProperty = Create(nameof(ThumbColor));
        public static readonly BindableProperty ThumbBorderColorProperty = Create(nameof(ThumbBorderColor));
        public static readonly BindableProperty TrackColorProperty = Create(nameof(TrackColor));
        public static readonly BindableProperty BusyIndicatorColorProperty = Create(nameof(BusyIndicatorColor));

        static BindableProperty Create(string name) =>
            BindableProperty.Create(name, typeof(Color), typeof(SwitchSettings), Color.Default);

        public Color ThumbColor { get => (Color)GetValue(ThumbColorProperty); set => SetValue(ThumbColorProperty, value); }
        public Color ThumbBorderColor { get => (Color)GetValue(ThumbBorderColorProperty); set => SetValue(ThumbBorderColorProperty, value); }
        public Color TrackColor { get => (Color)GetValue(TrackColorProperty); set => SetValue(TrackColorProperty, value); }
        public Color BusyIndicatorColor { get => (Color)GetValue(BusyIndicatorColorProperty); set => SetValue(BusyIndicatorColorProperty, value); }
    }

    // T (OnState or OffState) names the state the settings are for.
    public class MaterialSwitchSettings<T> : SwitchSettings { }

    public class SwitchStateChangingEventArgs : EventArgs
    {
        public SwitchStateChangingEventArgs(bool? oldValue, bool? newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public bool? OldValue { get; }
        public bool? NewValue { get; }
        public bool Cancel { get; set; }
    }

    public class SwitchStateChangedEventArgs : EventArgs
    {
        public SwitchStateChangedEventArgs(bool? newValue) => NewValue = newValue;

        public bool? NewValue { get; }
    }

    public class SfSwitch : View
    {
        public static readonly BindableProperty IsOnProperty = BindableProperty.Create(nameof(IsOn), typeof(bool?), typeof(SfSwitch),
            false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfSwitch)b).OnIsOnChanged((bool?)n));
        // Settings join the switch's element tree, so their DynamicResource colors resolve.
        public static readonly BindableProperty SwitchSettingsProperty = BindableProperty.Create(nameof(SwitchSettings), typeof(SwitchSettings),
            typeof(SfSwitch), null, propertyChanged: (b, o, n) => { if (n is Element settings) settings.Parent = (Element)b; });

        public event EventHandler<SwitchStateChangingEventArgs> StateChanging;

        public event EventHandler<SwitchStateChangedEventArgs> StateChanged;

        public bool? IsOn { get => (bool?)GetValue(IsOnProperty); set => SetValue(IsOnProperty, value); }
        SwitchStateChangingEventArgs pending;
        bool isBusy;

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                var args = pending;
                if (!value && args != null)
                {
                    pending = null;
                    if (!args.Cancel)
                        IsOn = args.NewValue;
                }
            }
        }
        /// <summary>
        /// Only stored and never read; in Syncfusion's switch the visual type changes how the
        /// switch looks.
        /// </summary>
        public VisualType VisualType { get; set; }
        public SwitchSettings SwitchSettings { get => (SwitchSettings)GetValue(SwitchSettingsProperty); set => SetValue(SwitchSettingsProperty, value); }

        public void Toggle()
        {
            var args = new SwitchStateChangingEventArgs(IsOn, IsOn != true);
            StateChanging?.Invoke(this, args);
            if (IsBusy)
                pending = args;
            else if (!args.Cancel)
                IsOn = args.NewValue;
        }

        void OnIsOnChanged(bool? value)
        {
            ChangeVisualState();
            StateChanged?.Invoke(this, new SwitchStateChangedEventArgs(value));
        }

        protected override void ChangeVisualState()
        {
            base.ChangeVisualState();
            VisualStateManager.GoToState(this, IsOn == true ? "On" : IsOn == false ? "Off" : "Indeterminate");
        }
    }
}
