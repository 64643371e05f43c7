/*
 * Builds the Shell flyout's menu item template in code and reports each navigation step to App
 * Center. Each flyout item becomes a horizontal row holding a font-glyph icon and a title label,
 * both bound to a FlyoutItemViewModel. Resources are looked up first on the shell and then on the
 * application. The icon's colour follows the label's colour, so the label's triggers set the
 * colour of the whole row.
 */
using System;
using TeltaLor.ViewModels;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace TeltaLor
{
    public partial class AppShell : Shell
    {
        /// <summary>
        /// A shell-level entry wins over an app-wide entry with the same key, and null is returned
        /// when neither has the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }

        private DataTemplate CreateFlyoutMenuItemTemplate()
        {
            // The factory runs once for each flyout item, so every row gets its own label, icon
            // and triggers.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout { Orientation = StackOrientation.Horizontal };

                var menuLabel = new Label { StyleId = "MenuLabel" };

                // The explicit cast throws InvalidCastException if the resource exists but is not
                // an OnPlatform<string>.
                var iconSource = new FontImageSource
                {
                    FontFamily = (OnPlatform<string>)FindResource("FontAwesome5ProLight"),
                    Size = 15
                };
                iconSource.SetBinding(FontImageSource.GlyphProperty, nameof(FlyoutItemViewModel.Icon));
                // Binding the icon's colour to the label's TextColor lets the IsEnabled triggers
                // below recolour the icon along with the text.
                iconSource.SetBinding(FontImageSource.ColorProperty, new Binding(nameof(Label.TextColor), source: menuLabel));

                var icon = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 25,
                    Source = iconSource
                };
                // The margin is applied only when the resource is found and is a Thickness;
                // otherwise the icon keeps its default margin.
                var iconMargin = FindResource("MenuItemIconMargin");
                if (iconMargin is Thickness margin)
                {
                    icon.Margin = margin;
                }
                layout.Children.Add(icon);

                // A dynamic resource is used so the label restyles if the "MenuItemLabel" entry is
                // replaced at runtime.
                menuLabel.SetDynamicResource(VisualElement.StyleProperty, "MenuItemLabel");
                menuLabel.SetBinding(Label.TextProperty, new Binding(nameof(FlyoutItemViewModel.Title),
                    converter: FindResource("StringCaseConverter") as IValueConverter,
                    converterParameter: "u"));
                menuLabel.VerticalOptions = LayoutOptions.Center;

                // An enabled item uses the dynamic OnPrimaryColor, so it follows theme changes,
                // while a disabled item uses a fixed gray.
                var enabledTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsEnabled"),
                    Value = "True"
                };
                enabledTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = new Xamarin.Forms.Internals.DynamicResource("OnPrimaryColor")
                });
                menuLabel.Triggers.Add(enabledTrigger);

                var disabledTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("IsEnabled"),
                    Value = "False"
                };
                disabledTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = Color.Gray
                });
                menuLabel.Triggers.Add(disabledTrigger);

                layout.Children.Add(menuLabel);

                return layout;
            });
        }

        private void OnNavigating(object sender, ShellNavigatingEventArgs e)
        {
            // Each navigation is sent as a tracked error, with both locations in the message. A
            // missing location leaves its part of the message empty instead of throwing.
            Crashes.TrackError(new Exception("OnNavigating :: From " + e.Current?.Location?.ToString() + " To " + e.Target?.Location?.ToString()));
        }

        private void OnNavigated(object sender, ShellNavigatedEventArgs e)
        {
            Crashes.TrackError(new Exception("OnNavigated :: From " + e.Previous?.Location?.ToString() + " To " + e.Current?.Location?.ToString()));
        }
    }
}
