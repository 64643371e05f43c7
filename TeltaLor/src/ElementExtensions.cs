using System.Threading.Tasks;
using Xamarin.Forms;

namespace TeltaLor
{
    /// <summary>
    /// Extensions the pages' code calls on Forms elements.
    /// </summary>
    public static class ElementExtensions
    {
        /// <summary>
        /// Whether the swipe from the screen's edge goes back; a platform's renderer reads it (iOS has the gesture).
        /// </summary>
        public static readonly BindableProperty SwipeBackNavigationEnabledProperty =
            BindableProperty.CreateAttached("SwipeBackNavigationEnabled", typeof(bool), typeof(ElementExtensions), true);

        public static void SetSwipeBackNavigationEnabled(this Application application, bool enabled) =>
            application.SetValue(SwipeBackNavigationEnabledProperty, enabled);

        /// <summary>
        /// Turns the element from the first angle to the second and back, in degrees.
        /// </summary>
        public static async Task AnimateSpin(this VisualElement element, int[] between, uint length = 400)
        {
            element.Rotation = between[0];
            await element.RotateTo(between[1], length / 2, Easing.CubicOut);
            await element.RotateTo(between[0], length / 2, Easing.CubicIn);
        }
    }
}
