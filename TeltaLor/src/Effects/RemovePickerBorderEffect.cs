/*
 * Looks up the platform effect registered under the combined group and effect name given to the
 * base constructor.
 */
using Xamarin.Forms;

namespace TeltaLor.Effects
{
    public class RemovePickerBorderEffect : RoutingEffect
    {
        public RemovePickerBorderEffect() : base("TeltaLor.RemovePickerBorderEffect")
        {
        }
    }
}
