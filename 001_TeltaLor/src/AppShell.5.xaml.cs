using Syncfusion.SfListView.XForms;
using Syncfusion.DataSource.Extensions;
using Xamarin.Forms;

namespace TeltaLor
{
    public partial class AppShell : Shell
    {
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
