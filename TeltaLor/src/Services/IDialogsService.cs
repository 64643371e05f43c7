/*
 * Covers three kinds of feedback: toasts that return an IDisposable, a confirmation answered as a
 * Task<bool> that can take a cancellation token, and a loading indicator that is shown and hidden
 * by separate calls.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TeltaLor.Domain.Models;

namespace TeltaLor.Services
{
    /// <summary>
    /// Toasts, confirmations and the loading indicator.
    /// </summary>
    public interface IDialogsService
    {
        IDisposable ShowToast(string message);
        IDisposable ShowSuccessToast(string message);
        IDisposable ShowErrorToast(string message);
        Task<bool> ShowConfirmation(string message, string title = null, bool showCancel = true, CancellationToken? cancelToken = null);
        void ShowResultToast(Simple result);
        void ShowLoading(string title = null);
        void HideLoading();
    }
}
