using TeltaLor.ViewModels;
using TeltaLor.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor
{
    [QueryProperty(nameof(Theme), nameof(Theme))]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            this.InitializeComponent();

            var modes = new[]
            {
                FlyoutDefaults.SystemTheme,
                FlyoutDefaults.NormalTheme,
                FlyoutDefaults.SofterTheme,
            };
            // Each menu entry takes the theme at its own position, so the menu must hold no more
            // entries than modes has.
            foreach (var flyoutItem in this.FlyoutMenu.Items)
            {
                var index = this.FlyoutMenu.Items.IndexOf(flyoutItem);
                switch (flyoutItem)
                {
                    // The icon is kept and only the title is replaced; entries of any other type
                    // are left unchanged.
                    case FlyoutItem f3:
                        (f3.BindingContext as FlyoutItemViewModel)?.With(a => (a.Icon, a.Title) = (a.Icon, modes[index]).Unboxed());
                        break;
                    case MenuItem f4:
                        (f4.CommandParameter as FlyoutItemViewModel)?.With(a => (a.Icon, a.Title) = (a.Icon, modes[index]).Unboxed());
                        break;
                }
            }
        }
    }
}
