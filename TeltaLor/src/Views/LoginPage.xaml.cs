/*
 * Login page code-behind that disables the username and password entries while the login button's
 * loader shows, and slides a forgot-password popup vertically with 300 ms SinInOut animations.
 * Forgot-password tap and email unfocus move the popup to the logo's height; cancel or logo tap
 * push it down by the page height; email focus returns it to offset zero.
 */
using TeltaLor.ViewModels;
using System;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : ContentPageBase
	{
		public LoginPage ()
		{
			InitializeComponent ();

			LoginButton.Notifier.PropertyChanged += Notifier_PropertyChanged;
		}

		private void Notifier_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The cast throws InvalidCastException if the sender is not a
			// CompositeTaskLoaderNotifier.
			var compositeNotifier = (Sharpnado.TaskLoaderView.CompositeTaskLoaderNotifier)sender;
			// Only ShowLoader changes act; other property notifications are ignored.
			if (e.PropertyName == nameof(compositeNotifier.ShowLoader))
			{
				bool showLoader = compositeNotifier.ShowLoader;
				HandleShowLoader(in showLoader);
			}
		}

		private void HandleShowLoader(in bool showLoader)
		{
			// True disables both entries; false re-enables them.
			UsernameEntry.IsEnabled = !showLoader;
			PasswordEntry.IsEnabled = !showLoader;
		}

		const uint AnimationSpeed = 300;

		private void ForgotPasswordButton_OnTapped(object sender, EventArgs e)
		{
			var gridHeight = ForgotPasswordPopup.Height;
			var screenHeight = this.Height;
			var logoHeight = Logo.Height;

			ForgotPasswordPopup.TranslateTo(0, logoHeight, AnimationSpeed, Easing.SinInOut);
		}

		private void CancelForgotPassword_OnTapped(object sender, EventArgs e)
		{
			// A y-offset of the full page height pushes the popup down by one screen height.
			ForgotPasswordPopup.TranslateTo(0, this.Height, AnimationSpeed, Easing.SinInOut);
		}

		private void Logo_OnTapped(object sender, EventArgs e)
		{
			ForgotPasswordPopup.TranslateTo(0, this.Height, AnimationSpeed, Easing.SinInOut);
		}

		private void ForgotPasswordEmail_OnFocused(object sender, FocusEventArgs e)
		{
			// Zero translation puts the popup at its layout position.
			ForgotPasswordPopup.TranslateTo(0, 0, AnimationSpeed, Easing.SinInOut);
		}

		private void ForgotPasswordEmail_OnUnfocused(object sender, FocusEventArgs e)
		{
			var logoHeight = Logo.Height;
			ForgotPasswordPopup.TranslateTo(0, logoHeight, AnimationSpeed, Easing.SinInOut);
		}
	}
}
