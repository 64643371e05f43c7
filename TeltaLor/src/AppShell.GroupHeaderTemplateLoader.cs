/*
 * Builds the group header cell for the shell menu in code: a two-column grid with a converted
 * group-key label and a font icon that tracks expansion state. Resources are looked up first in
 * the elements held in parentValues, then in the application resources, so parentValues must be
 * set before LoadDataTemplate is called.
 */
using Xamarin.Forms;

namespace TeltaLor
{
	public partial class AppShell : Shell
	{
		private sealed partial class GroupHeaderTemplateLoader
		{
			internal object[] parentValues;

			internal object LoadDataTemplate()
			{
				object FindResource(string key)
				{
					// Earlier entries win; entries that are not VisualElements are skipped.
					foreach (var parent in parentValues)
					{
						if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
							return value;
					}
					// A key found nowhere throws KeyNotFoundException, which fails the whole
					// template load.
					return Application.Current.Resources.TryGetValue(key, out var appValue) ? appValue : throw new System.Collections.Generic.KeyNotFoundException(key);
				}

				var grid = new Grid
				{
					Margin = (Thickness)FindResource("MenuGroupMargin"),
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Auto }
					}
				};

				var label = new Label
				{
					FontAttributes = FontAttributes.Bold
				};
				Grid.SetColumn(label, 0);
				// Dynamic resources follow later changes to the resource, unlike FindResource
				// values, which are read once.
				label.SetDynamicResource(VisualElement.StyleProperty, "MenuItemLabel");
				label.SetBinding(Label.TextProperty, new Binding("Key", converter: (IValueConverter)FindResource("StringCaseConverter"), converterParameter: "u"));
				label.SetDynamicResource(Label.TextColorProperty, "AccentColor");
				label.VerticalOptions = LayoutOptions.Center;
				grid.Children.Add(label);

				var image = new Image
				{
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 25d
				};
				Grid.SetColumn(image, 1);

				var icon = new FontImageSource
				{
					FontFamily = (OnPlatform<string>)FindResource("FontAwesome5ProLight")
				};
				// The glyph changes as the bound item's IsExpand changes.
				icon.SetBinding(FontImageSource.GlyphProperty, new Binding("IsExpand", converter: (IValueConverter)FindResource("BoolToGroupExpanderIconConverter")));
				icon.Size = 15d;
				icon.SetDynamicResource(FontImageSource.ColorProperty, "AccentColor");
				image.Source = icon;
				grid.Children.Add(image);

				return new ViewCell
				{
					View = grid
				};
			}
		}
	}
}
