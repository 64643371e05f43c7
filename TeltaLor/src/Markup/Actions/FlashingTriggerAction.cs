using Xamarin.Forms;

namespace TeltaLor.Markup.Actions
{
    public class FlashingTriggerAction : TriggerAction<VisualElement>
    {

        protected override async void Invoke(VisualElement sender)
        {
            // Parent animation holding both fades, so one name controls the whole blink.
            var flashAnimation = new Animation();
            //Setup how long the fade out should last (first half of animation)
            var fadeOut = new Animation(
                       d => sender.Opacity = d, // <--- this is the anamation 
                       1, 0, // <--- this is the distance to travel it will go from 100% opacity to 0%
                        Easing.Linear,            
                        null                      
            );
            // setup the fade in, second half of animation.
            var fadeIn = new Animation(
                      d => sender.Opacity = d, // <--- this is the anamation 
                      0, 1, // <--- this is the distance to travel it will go from 0% opacity to 100%
                       Easing.Linear,           
                       null                     
            );
            
            flashAnimation.Add(0d, .5, fadeOut); // start at 0 end between 0 and 50% of the total duration, play fadeOut
            flashAnimation.Add(.5, 1d, fadeIn); // start at 50% end at 100% of total time, p[lay fadeIn
            // The repeat callback always returns true, so it loops forever: 1400 ms per cycle, 700
            // ms per fade. The name must match the one StopFlashingTriggerAction aborts.
            flashAnimation.Commit(sender, "FlashingVisualElement", 16, 1400, null, null, () => true); // total duration


        }
    }
}
