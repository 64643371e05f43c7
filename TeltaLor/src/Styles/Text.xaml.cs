/*
 * Code-behind for a build-time-compiled XAML resource dictionary, whose constructor loads the
 * entries declared in its markup.
 */
namespace TeltaLor.Styles {
  using Xamarin.Forms;
  using Xamarin.Forms.Xaml;

  [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
  public partial class Text : global::Xamarin.Forms.ResourceDictionary {
    public Text() {
      // Without this call, none of the XAML-declared resources would be added to the dictionary.
      this.InitializeComponent();
    }
  }
}
