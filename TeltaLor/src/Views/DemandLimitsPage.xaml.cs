using System;
using System.Linq.Expressions;

namespace TeltaLor.Views {
    /// <summary>
    ///  Page that shows demand limit data
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DemandLimitsPage : global::TeltaLor.Utils.ForcedLandscapePage {
        /// <summary>
        ///  Initializes a new instance of <see cref="TeltaLor.Views.DemandLimitsPage.DemandLimitsPage"/>
        /// </summary>
        public DemandLimitsPage() {
            this.InitializeComponent();
        }

        void RefreshButton_OnClicked(object sender, global::System.EventArgs e) {
            (this.BindingContext as TeltaLor.ViewModels.DemandLimitsPageViewModel)?.Loader?.RefreshCommand?.Execute(null);
        }
    }
}
