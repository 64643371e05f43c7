/*
 * Code-behind for a XAML resource dictionary whose markup is compiled at build time and loaded
 * when the dictionary is constructed.
 */
namespace TeltaLor.Styles
{
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public partial class Colors : global::Xamarin.Forms.ResourceDictionary
    {
        [global::System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        public Colors() { 
            // Loads the entries declared in the XAML; without this call the dictionary stays
            // empty.
            InitializeComponent(); 
        }
    }
}
