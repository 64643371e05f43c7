using System;
using TeltaLor.Services;
using TeltaLor.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.HCControls
{
    /// <summary>
    /// A section's title with an info button that opens the popup stored under PopupInfoKey.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SectionHeader : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SectionHeader));
        public static readonly BindableProperty PopupInfoKeyProperty = BindableProperty.Create(nameof(PopupInfoKey), typeof(string), typeof(SectionHeader));

        public SectionHeader()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// The Now page's code names the header's text its title.
        /// </summary>
        public string Title
        {
            get => Text;
            set => Text = value;
        }

        public string PopupInfoKey
        {
            get => (string)GetValue(PopupInfoKeyProperty);
            set => SetValue(PopupInfoKeyProperty, value);
        }

        private async void InfoButton_OnTapped(object sender, EventArgs e)
        {
            await ((IPopupService)null).Locate().ShowPopup(PopupInfoKey);
        }
    }
}
