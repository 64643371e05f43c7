using TeltaLor.Markup.Actions;
using Xamarin.Forms;

namespace TeltaLor.HCControls
{
    /// <summary>
    /// A frame that flashes while IsFlashing is true.
    /// </summary>
    public class FlashingFrame : Frame
    {
        public static readonly BindableProperty IsFlashingProperty = BindableProperty.Create(nameof(IsFlashing), typeof(bool), typeof(FlashingFrame), false);

        public FlashingFrame()
        {
            // Starts the flashing action when IsFlashing becomes true and the stop action when it
            // leaves true; the false default keeps a new frame still.
            var flashing = new Trigger(typeof(FlashingFrame)) { Property = IsFlashingProperty, Value = true };
            flashing.EnterActions.Add(new FlashingTriggerAction());
            flashing.ExitActions.Add(new StopFlashingTriggerAction());
            Triggers.Add(flashing);
        }

        public bool IsFlashing
        {
            get => (bool)GetValue(IsFlashingProperty);
            set => SetValue(IsFlashingProperty, value);
        }
    }
}
