// Stand-in for Acr.UserDialogs (not served here): toasts, confirms and loading are written to the console
// and kept in UserDialogs.Shown. ConfirmAsync takes its answer from UserDialogs.ConfirmAnswers; when empty it answers true (OK).
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum ToastPosition
    {
        /// <summary>
        /// Only Bottom exists here; Acr.UserDialogs also has Top.
        /// </summary>
        Bottom,
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        public Color? BackgroundColor { get; set; }
        public Color? MessageTextColor { get; set; }
        public ToastPosition Position { get; set; }
    }

    // One dialog as shown: Kind is "Toast", "Confirm" or "Loading".
    public class DialogRecord : IDisposable
    {
        public string Kind { get; init; }
        public string Message { get; init; }
        public string Title { get; init; }
        public Color? BackgroundColor { get; init; }
        public Color? MessageTextColor { get; init; }
        public bool? Answer { get; init; }

        /// <summary>
        /// Disposing does nothing here; in Acr.UserDialogs, disposing the value that Toast returns
        /// dismisses the toast.
        /// </summary>
        public void Dispose() { }

        public override string ToString() =>
            $"[UserDialogs] {Kind}: {Title}{(Title == null ? "" : " - ")}{Message}" +
            (BackgroundColor == null ? "" : $" ({BackgroundColor.Value.Name} on {MessageTextColor?.Name})") +
            (Answer == null ? "" : $" -> {Answer}");
    }

    public interface IUserDialogs
    {
        IDisposable Toast(ToastConfig config);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        void ShowLoading(string title = null);
        void HideLoading();
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();
        public static readonly ConcurrentQueue<DialogRecord> Shown = new ConcurrentQueue<DialogRecord>();
        public static readonly ConcurrentQueue<bool> ConfirmAnswers = new ConcurrentQueue<bool>();

        private static DialogRecord Show(DialogRecord record)
        {
            Shown.Enqueue(record);
            Console.WriteLine(record);
            return record;
        }

        public IDisposable Toast(ToastConfig config) => Show(new DialogRecord
        {
            Kind = "Toast",
            Message = config.Message,
            BackgroundColor = config.BackgroundColor,
            MessageTextColor = config.MessageTextColor,
        });

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            // Answers at once from the queue, or true, and ignores the button texts and the cancel
            // token; Acr.UserDialogs waits for the user's choice.
            var answer = ConfirmAnswers.TryDequeue(out var queued) ? queued : true;
            Show(new DialogRecord { Kind = "Confirm", Message = message, Title = title, Answer = answer });
            return Task.FromResult(answer);
        }

        public void ShowLoading(string title = null)
        {
            Show(new DialogRecord { Kind = "Loading", Title = title });
        }

        public void HideLoading()
        {
            Console.WriteLine("[UserDialogs] Loading hidden");
        }
    }
}
