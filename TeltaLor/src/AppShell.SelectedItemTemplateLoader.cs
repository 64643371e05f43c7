#pragma warning disable 1591

using System.Collections.Generic;
using Syncfusion.XForms.EffectsView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TeltaLor {
	
	
	public partial class AppShell : Shell {
		
		private sealed partial class SelectedItemTemplateLoader
		{
			/// <summary>
			/// FindResource searches these in order before the application resources; the shell
			/// passes the menu list, then itself.
			/// </summary>
			internal object[] parentValues;

			internal object LoadDataTemplate()
			{
				var grid = new Grid();
				var effectsView = new SfEffectsView();
				var stackLayout = new StackLayout();
				var image = new Image();
				var iconSource = new FontImageSource();
				var titleLabel = new Label();
				var activityIndicator = new ActivityIndicator();

				// Each built row gets its own name scope rooted at its grid, so the effects view
				// and spinner are looked up by name within that row only.
				var nameScope = new NameScope();
				NameScope.SetNameScope(grid, nameScope);
				((INameScope)nameScope).RegisterName("effectsView", effectsView);
				effectsView.StyleId = "effectsView";
				((INameScope)nameScope).RegisterName("ActivityIndicator", activityIndicator);
				activityIndicator.StyleId = "ActivityIndicator";

				grid.Padding = new Thickness(0, 0, 30, 0);

				effectsView.SetValue(SfEffectsView.CornerRadiusProperty, new Thickness(0, 25, 25, 0));
				effectsView.SetValue(SfEffectsView.FadeOutRippleProperty, true);
				// Kept selected so the highlight always shows, since the shell uses this template
				// only for the selected item.
				effectsView.SetValue(SfEffectsView.IsSelectedProperty, true);
				effectsView.SetValue(SfEffectsView.RippleAnimationDurationProperty, 500d);
				effectsView.SetDynamicResource(SfEffectsView.SelectionColorProperty, "AccentColor");

				stackLayout.Orientation = StackOrientation.Horizontal;

				image.Margin = (Thickness)FindResource("MenuItemIconMargin");
				image.VerticalOptions = LayoutOptions.Center;
				image.WidthRequest = 25d;
				iconSource.FontFamily = (OnPlatform<string>)FindResource("FontAwesome5ProLight");
				iconSource.SetBinding(FontImageSource.GlyphProperty, new Binding("Icon"));
				iconSource.Size = 15d;
				iconSource.SetDynamicResource(FontImageSource.ColorProperty, "MenuItemTextColor");
				image.Source = iconSource;
				stackLayout.Children.Add(image);

				titleLabel.SetDynamicResource(VisualElement.StyleProperty, "MenuItemLabel");
				// Titles pass through StringCaseConverter with parameter "u", the same format the
				// logout label's translation uses.
				titleLabel.SetBinding(Label.TextProperty, new Binding("Title", converter: (IValueConverter)FindResource("StringCaseConverter"), converterParameter: "u"));
				titleLabel.VerticalOptions = LayoutOptions.Center;
				stackLayout.Children.Add(titleLabel);

				activityIndicator.Margin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, 10, 0) : default(Thickness);
				activityIndicator.HorizontalOptions = LayoutOptions.EndAndExpand;
				activityIndicator.IsRunning = true;
				// The spinner always runs; only its visibility follows NavigatingTo.
				activityIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("NavigatingTo"));
				activityIndicator.Scale = Device.RuntimePlatform == Device.Android ? .7 : 1d;
				activityIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "OnAccentColor");
				stackLayout.Children.Add(activityIndicator);

				effectsView.Content = stackLayout;
				grid.Children.Add(effectsView);
				return grid;
			}

			/// <summary>
			/// A parent's resources win over the application's. A key found nowhere throws
			/// KeyNotFoundException instead of returning null, so a missing resource fails when a
			/// row is built.
			/// </summary>
			private object FindResource(string key)
			{
				if (parentValues != null)
				{
					foreach (var parent in parentValues)
					{
						if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
							return value;
					}
				}

				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
					return appValue;

				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}

#pragma warning restore 1591
