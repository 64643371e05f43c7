namespace TeltaLor.Views.Solar {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class LastYearSolarPage : global::Xamarin.Forms.ContentView, IFullscreenChartTabListener {
        
        public LastYearSolarPage() {
            this.InitializeComponent();
            LayoutGrid = RootGrid;
        }
        
        public Grid LayoutGrid { get; }
        
        object IFullscreenChartTabListener.BindingContext {
            get { return base.BindingContext; }
            set { base.BindingContext = value; }
        }
    }
}
