/*
 * There are two ShowConfirmation overloads. One takes async callbacks and returns a Task<bool>.
 * The other takes plain Actions and returns a bool at once. Both accept optional confirmation
 * text.
 */
using System;
using System.Threading.Tasks;

namespace TeltaLor.Services
{
    /// <summary>
    /// Shows the information, confirmation and notification popups.
    /// </summary>
    public interface IPopupService
    {
        Task ShowPopup(string key, string imageSource = null);
        Task<bool> ShowConfirmation(string message, Func<Task> acceptCallback, Func<Task> declineCallback, string confirmationText = null);
        bool ShowConfirmation(string message, Action acceptCallback, Action declineCallback, string confirmationText = null);
        Task ShowNotificationPopup(string title, string message, string imageSource = null);
    }
}
