/*
 * A Syncfusion popup layout whose content comes from compiled XAML, exposing two string bindable
 * properties, Message and ConfirmationText, for that markup or callers to bind to. The constructor
 * loads the XAML and then subscribes a handler to the popup's Closing event.
 */
using System;
using TeltaLor.Markup.Extensions;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.HCControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationPopup : SfPopupLayout
    {
        /// <summary>
        /// No change callback is registered, so updates made through the properties below raise
        /// their own notification.
        /// </summary>
        public static readonly BindableProperty MessageProperty = BindableProperty.Create(nameof(Message), typeof(string), typeof(ConfirmationPopup), propertyChanged: null);
        public static readonly BindableProperty ConfirmationTextProperty = BindableProperty.Create(nameof(ConfirmationText), typeof(string), typeof(ConfirmationPopup), propertyChanged: null);

        public ConfirmationPopup()
        {
            InitializeComponent();

            Closing += ConfirmationPopup_Closing;
        }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set
            {
                // The comparison is ordinal, so "ok" to "OK" is stored as a change, while an
                // identical value, or null to null, returns early without a notification.
                if (string.Equals(Message, value, StringComparison.Ordinal))
                    return;

                SetValue(MessageProperty, value);
                // With no argument, the caller's member name supplies "Message" as the changed
                // property.
                OnPropertyChanged();
            }
        }

        public string ConfirmationText
        {
            get => (string)GetValue(ConfirmationTextProperty);
            set
            {
                if (string.Equals(ConfirmationText, value, StringComparison.Ordinal))
                    return;

                SetValue(ConfirmationTextProperty, value);
                OnPropertyChanged();
            }
        }

        private void ConfirmationPopup_Closing(object sender, Syncfusion.XForms.Core.CancelEventArgs e)
        {
        }
    }
}
