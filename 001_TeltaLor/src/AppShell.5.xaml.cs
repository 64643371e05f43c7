using TeltaLor.Services;
using TeltaLor.ViewModels;
using TeltaLor.Views;
using Syncfusion.SfListView.XForms;
using Syncfusion.DataSource;
using Syncfusion.DataSource.Extensions;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TeltaLor
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }

        protected override void OnNavigated(ShellNavigatedEventArgs args)
        {
            base.OnNavigated(args);
            // The notice shows only when demo mode is on and the management section is current;
            // otherwise it is hidden again on every navigation.
            if (((Globals)Application.Current.Resources["Globals"]).IsDemoMode && CurrentShellSection.CurrentItem == managementbutton)
            {
                TxtDemoMode.IsVisible = true;
            } else
            {
                TxtDemoMode.IsVisible = false;
            }
        }

        async void ApplianceCollectionView_SelectionChanged(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            // Hack to fix an issue where SelectionChanged is triggered twice.
            await Task.Delay(500);
            // CurrentSelection[0] assumes at least one selected item that is an
            // ApplianceTreeEntry; an empty selection throws, and any other item type gives null
            // and throws on Route.
            var uri = new Uri((e.CurrentSelection[0] as ApplianceTreeEntry).Route);
            await Shell.Current.GoToAsync($"{uri}/{nameof(ManagementPage)}");
        }

        void SfListView_ItemTapped(System.Object sender, Syncfusion.SfListView.XForms.ItemTappedEventArgs e)
        {
            var entry = e.ItemData as GroupResult;
            // Only group headers are GroupResult, so taps on ordinary items leave expansion
            // unchanged.
            if (entry != null)
                entry.IsExpand = !entry.IsExpand;
        }
    }
}
