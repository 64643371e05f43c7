using Xamarin.Forms;

namespace TeltaLor.HCControls
{
    /// <summary>
    /// A view of the page's own shown under the card's value.
    /// </summary>
    public partial class InformationCard
    {
        public static readonly BindableProperty CustomContentProperty = BindableProperty.Create(nameof(CustomContent), typeof(View), typeof(InformationCard),
            propertyChanged: (card, oldView, newView) =>
            {
                var stack = (StackLayout)((Frame)((InformationCard)card).Content).Content;
                if (oldView != null)
                {
                    stack.Children.Remove((View)oldView);
                }
                if (newView != null)
                {
                    stack.Children.Add((View)newView);
                }
            });

        public View CustomContent
        {
            get => (View)GetValue(CustomContentProperty);
            set => SetValue(CustomContentProperty, value);
        }
    }
}
