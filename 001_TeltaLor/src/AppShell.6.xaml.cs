using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using TeltaLor.Controls;
using TeltaLor.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TeltaLor
{
    /// <summary>
    /// Custom implementation of the shell. Handles settings items and the About page
    /// </summary>
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();

            About.Clicked += async (sender, e) =>
            {
                await Shell.Current.GoToAsync("about");
                // The flyout is closed only after navigation has finished.
                Shell.Current.FlyoutIsPresented = false;
            };

            ThemeSwitch.Toggled += async (sender, e) =>
            {
                // The choice is written to both Preferences and the Akavache user cache before the
                // theme is applied.
                Preferences.Set(Constants.UseDarkThemePreference, e.Value);
                await BlobCache.UserAccount.InsertObject(Constants.UseDarkThemePreference, e.Value);
                App.ChangeTheme(e.Value);
            };

            ConfigItem.Clicked += async (sender, e) =>
            {
                await Shell.Current.GoToAsync("config");
                Shell.Current.FlyoutIsPresented = false;
            };


            Init();
        }

        /// <summary>
        /// Clears the selected flyout item, then restores the item to highlight
        /// </summary>
        public async void UpdateSelectedItem(FlyoutItemViewModel flyout)
        {
            var items = FindByName<CustomStackLayout>("FlyoutItems").Children;

            await Task.Factory.StartNew((a) =>
            {
                // The children array and the shell come in through the state argument as a tuple
                // and are unpacked here.
                var (parentValues, root) = ((object[], AppShell))a;
                // Every item is reset to unselected first, so only the item passed in stays
                // highlighted.
                foreach (var child in parentValues)
                {
                    if (child is FlyoutItemViewModel flyouts)
                    {
                        ((FlyoutItemViewModel)flyouts).NavigatingTo = false;
                        ((FlyoutItemViewModel)flyouts).Icon = ((FlyoutItemViewModel)flyouts).Icon.Replace("_selected", "").Replace("_unselected", "");

                        ((FlyoutItemViewModel)flyouts).Icon += "_unselected";
                    }
                }

                if (flyout != null)
                {
                    flyout.NavigatingTo = true;
                    // Both suffixes are stripped before one is added, so repeated selection never
                    // stacks suffixes on the icon name.
                    flyout.Icon = flyout.Icon.Replace("_unselected", "").Replace("_selected", "");

                    flyout.Icon += "_selected";
                    Shell.Current.Title = flyout.Title;
                }
                else
                {
                    // With no item selected, the header title is cleared.
                    Shell.Current.Title = "";
                }

            }, (items.ToArray<object>(), this));
        }

        public void UpdateSelectedItem(string title)
        {
            var items = FindByName<StackLayout>("FlyoutItems").Children;
            // Items are matched by title text. If no item has this title, IndexOf gives -1 and the
            // indexer then throws.
            var item = items.Where(c => ((FlyoutItemView)c).TitleString == title).FirstOrDefault();
            var index = items.IndexOf(item);
            UpdateSelectedItem(((FlyoutItemView)items[index]).Flyout);
        }

        public async void Init()
        {
            UpdateSelectedItem(Items.FirstOrDefault()?.FindByName<FlyoutItemViewModel>("Flyout"));
            var theme = false;
            // A missing or unreadable cached value is turned into false, so the switch starts in
            // the light position instead of failing.
            await BlobCache.UserAccount.GetObject<bool>(Constants.UseDarkThemePreference).Catch((Exception ex) => Observable.Return(false))
                .Do(a =>
                {
                    theme = a;
                });

            // Setting IsToggled can raise Toggled when the value changes, which saves the theme
            // again and applies it.
            ThemeSwitch.IsToggled = theme;
        }
    }
}
