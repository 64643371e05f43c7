/*
 * Adapts the Acr.UserDialogs singleton to IDialogsService for toasts, a confirmation dialog and a
 * loading indicator. Every toast appears at the bottom. The plain, success and error toasts differ
 * only in colours, and each returns the library's IDisposable to the caller. ShowResultToast uses
 * a Simple result's success flag to pick between the success and error toasts.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using TeltaLor.Domain.Models;
using TeltaLor.Resources;
using Color = Xamarin.Forms.Color;

namespace TeltaLor.Services
{
    public class AcrDialogsService : IDialogsService
    {
        private readonly IUserDialogs innerDialogService;

        public AcrDialogsService()
        {
            // Read once here, so every call on this service goes to the same library instance.
            innerDialogService = UserDialogs.Instance;
        }

        public IDisposable ShowToast(string message)
        {
            return innerDialogService.Toast(new ToastConfig(message)
            {
                Position = ToastPosition.Bottom
            });
        }

        public IDisposable ShowSuccessToast(string message)
        {
            return innerDialogService.Toast(new ToastConfig(message)
            {
                BackgroundColor = Color.Green,
                MessageTextColor = Color.White,
                Position = ToastPosition.Bottom
            });
        }

        public IDisposable ShowErrorToast(string message)
        {
            // Same as the success toast apart from the red background.
            return innerDialogService.Toast(new ToastConfig(message)
            {
                BackgroundColor = Color.Red,
                MessageTextColor = Color.White,
                Position = ToastPosition.Bottom
            });
        }

        /// <summary>
        /// Only the OK button text is set, from AppResource.Confirm. The task result is true when
        /// the user confirms.
        /// </summary>
        public Task<bool> ShowConfirmation(string message, string title = null, bool showCancel = true,
            CancellationToken? cancelToken = null)
        {
            // showCancel is not passed on, and the cancel button keeps the library default.
            return innerDialogService.ConfirmAsync(message, title, AppResource.Confirm, null, cancelToken);
        }

        public void ShowLoading(string title = null)
        {
            innerDialogService.ShowLoading(title);
        }

        public void HideLoading()
        {
            innerDialogService.HideLoading();
        }

        /// <summary>
        /// Message must not be null, since Trim is called on it. A blank message after trimming
        /// falls back to the generic success or failure text.
        /// </summary>
        public void ShowResultToast(Simple result)
        {
            var message = result.Message.Trim();

            if (result.Success)
            {
                // For example, a message of "  " trims to an empty string, so the toast shows
                // AppResource.UpdateSuccessful.
                message = string.IsNullOrEmpty(message) ? AppResource.UpdateSuccessful : message;
                ShowSuccessToast(message);
            }
            else
            {
                message = string.IsNullOrEmpty(message) ? AppResource.UpdateFailed : message;
                ShowErrorToast(message);
            }
        }
    }
}
