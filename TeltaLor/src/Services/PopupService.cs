/*
 * Shows three kinds of popups: information popups looked up by key, confirmation popups wired to
 * accept and decline callbacks, and notification popups. Each show method queues its UI work with
 * Device.BeginInvokeOnMainThread and returns before the popup is on screen. The returned true or
 * completed task therefore says nothing about what the user chose; answers arrive only through the
 * callbacks. Notification popups are tracked in activePopup so that a new one replaces the old
 * one. Information and confirmation popups are not tracked and stay until closed.
 */
using System;
using System.Threading.Tasks;
using TeltaLor.HCControls;
using TeltaLor.Resources;
using TeltaLor.Utils;
using TeltaLor.ViewModels.Entities;
using MvvmHelpers.Commands;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace TeltaLor.Services
{
    public class PopupService : IPopupService
    {
        readonly IPopupDataService popupDataService;
        /// <summary>
        /// Last notification popup shown. It is read and replaced only inside main-thread
        /// callbacks, and each new notification dismisses the previous one.
        /// </summary>
        private InformationPopup activePopup;

        public PopupService(IPopupDataService popupDataService = null)
        {
            this.popupDataService = popupDataService.Locate();
        }

        /// <summary>
        /// Awaits the lookup before switching to the main thread. A missing key (null) shows the
        /// not-found title and text from the resources instead of failing.
        /// </summary>
        public async Task ShowPopup(string key, string imageSource = null)
        {
            var storedPopup = await popupDataService.Get(key);

            var popupViewModel = storedPopup
                ?? new PopupViewModel(title: AppResource.PopupNotFoundTitle, text: AppResource.PopupNotFoundMessage);

            // Set on both the found and the fallback model, overwriting any stored image, with
            // null when no image is passed.
            popupViewModel.ImageSource = imageSource;

            Device.BeginInvokeOnMainThread(() =>
            {
                var popup = new InformationPopup
                {
                    BindingContext = popupViewModel
                };

                popup.Show(false);
            });
        }

        /// <summary>
        /// Returns true at once, before the popup appears and whatever button is pressed. The
        /// user's choice reaches the caller only through the async callbacks wrapped in
        /// AsyncCommand.
        /// </summary>
        public Task<bool> ShowConfirmation(string message, Func<Task> acceptCallback, Func<Task> declineCallback, string confirmationText = null)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var popup = new ConfirmationPopup
                {
                    Message = message,
                    ConfirmationText = confirmationText,
                    PopupView =
                    {
                        AcceptCommand = new AsyncCommand(acceptCallback),
                        DeclineCommand = new AsyncCommand(declineCallback)
                    }
                };

                popup.Show(false);
            });

            return Task.FromResult(true);
        }

        public Task ShowNotificationPopup(string title, string message, string imageSource = null)
        {
            var popupViewModel = new PopupViewModel(title: title, text: message)
            {
                ImageSource = imageSource,
                ShowTimestamp = true,
            };

            Device.BeginInvokeOnMainThread(() =>
            {
                // Dismisses the previous notification first, so popups don't stack when several
                // arrive in quick succession.
                activePopup?.Dismiss();

                activePopup = new InformationPopup
                {
                    BindingContext = popupViewModel,
                };

                // Sizes the popup to its content in both width and height, since notification text
                // length varies.
                activePopup.PopupView.AutoSizeMode = AutoSizeMode.Both;
                activePopup.Show(false);
            });

            return Task.CompletedTask;
        }

        /// <summary>
        /// Synchronous counterpart of the Func&lt;Task&gt; overload. The callbacks are plain
        /// Actions wrapped in a Xamarin.Forms Command, and the true result likewise carries no user
        /// decision.
        /// </summary>
        public bool ShowConfirmation(string message, Action acceptCallback, Action declineCallback, string confirmationText = null)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var popup = new ConfirmationPopup
                {
                    Message = message,
                    ConfirmationText = confirmationText,
                    PopupView =
                    {
                        AcceptCommand = new Command(acceptCallback),
                        DeclineCommand = new Command(declineCallback),
                    }
                };

                popup.Show(false);
            });

            return true;
        }
    }
}
