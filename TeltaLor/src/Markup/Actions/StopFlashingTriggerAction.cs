/*
 * Cancels the "FlashingVisualElement" animation that the flashing trigger action starts on a
 * visual element.
 */
using Xamarin.Forms;

namespace TeltaLor.Markup.Actions
{
    public class StopFlashingTriggerAction : TriggerAction<VisualElement>
    {
        protected override void Invoke(VisualElement view)
        {
            // if this was flashing
            view.AbortAnimation("FlashingVisualElement");
            // Aborting can leave the element mid-fade, so opacity is reset to fully visible.
            view.Opacity = 1;
        }
    }
}
