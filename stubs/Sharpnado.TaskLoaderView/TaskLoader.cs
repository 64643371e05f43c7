// Stand-in for Sharpnado.TaskLoaderView's notifiers (package not served here): they run a task
// and expose its state (loading, result, empty, error) through INotifyPropertyChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Sharpnado.Tasks;
using Xamarin.Forms;

namespace Sharpnado.TaskLoaderView
{
    /// <summary>State of a notifier; Load in a subclass runs the task and sets it.</summary>
    public abstract class TaskLoader : INotifyPropertyChanged
    {
        Func<bool, Task<bool>> run;
        bool showLoader, showResult, showError, showEmptyState;
        Exception error;

        protected TaskLoader()
        {
            RefreshCommand = new Command(() => _ = Reload(true));
            ReloadCommand = new Command(() => _ = Reload(false));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool ShowLoader { get => showLoader; set => Set(ref showLoader, value); }
        public bool ShowResult { get => showResult; set => Set(ref showResult, value); }
        public bool ShowEmptyState { get => showEmptyState; set => Set(ref showEmptyState, value); }
        public Exception Error { get => error; set => Set(ref error, value); }
        public bool IsError => ShowError;

        public bool ShowError
        {
            get => showError;
            set
            {
                if (Set(ref showError, value))
                {
                    OnPropertyChanged(nameof(IsError));
                }
            }
        }

        /// <summary>Reloads the last task with isRefreshing true, unless the app replaces it.</summary>
        public ICommand RefreshCommand { get; set; }

        public ICommand ReloadCommand { get; }

        public virtual void Reset()
        {
            ShowLoader = ShowResult = ShowError = ShowEmptyState = false;
            Error = null;
        }

        /// <summary>run gets isRefreshing and returns true when its result is empty.</summary>
        protected Task Start(Func<bool, Task<bool>> run)
        {
            this.run = run;
            return Reload(false);
        }

        async Task Reload(bool isRefreshing)
        {
            if (run == null)
            {
                return;
            }

            Reset();
            ShowLoader = true;
            try
            {
                bool empty = await run(isRefreshing);
                ShowError = false;
                ShowEmptyState = empty;
                ShowResult = !empty;
            }
            catch (Exception e) when (!(e is OperationCanceledException) || TaskMonitorConfiguration.ConsiderCanceledAsFaulted)
            {
                if (Initializer.LoggerEnabled)
                {
                    Console.Error.WriteLine($"TaskLoaderNotifier: {e}");
                }

                Error = e;
                ShowResult = ShowEmptyState = false;
                ShowError = true;
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                ShowLoader = false;
            }
        }

        protected bool Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(name);
            return true;
        }

        void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    /// <summary>A task without a result: once done, the result view shows.</summary>
    public class TaskLoaderNotifier : TaskLoader
    {
        public Task Load(Func<bool, Task> source) => Start(async refreshing =>
        {
            await source(refreshing);
            return false;
        });
    }

    /// <summary>A task with a Result: null or an empty collection shows the empty state.</summary>
    public class TaskLoaderNotifier<T> : TaskLoader
    {
        T result;

        public T Result { get => result; set => Set(ref result, value); }

        public Task Load(Func<bool, Task<T>> source) => Start(async refreshing =>
        {
            Result = await source(refreshing);
            return Result == null || (Result is IEnumerable items && !(Result is string) && !items.Cast<object>().Any());
        });

        public override void Reset()
        {
            base.Reset();
            Result = default;
        }
    }

    /// <summary>ShowLoader is true while any of its notifiers shows its loader.</summary>
    public class CompositeTaskLoaderNotifier : INotifyPropertyChanged
    {
        readonly List<TaskLoader> loaders = new List<TaskLoader>();

        public event PropertyChangedEventHandler PropertyChanged;

        public bool ShowLoader { get; private set; }

        public void Add(TaskLoader loader)
        {
            loaders.Add(loader);
            loader.PropertyChanged += OnLoaderChanged;
            Update();
        }

        public void Remove(TaskLoader loader)
        {
            loaders.Remove(loader);
            loader.PropertyChanged -= OnLoaderChanged;
            Update();
        }

        void OnLoaderChanged(object sender, PropertyChangedEventArgs e) => Update();

        void Update()
        {
            bool value = loaders.Any(l => l.ShowLoader);
            if (value != ShowLoader)
            {
                ShowLoader = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShowLoader)));
            }
        }
    }

    /// <summary>ICommand that runs its task through its own Notifier.</summary>
    public class TaskLoaderCommand : ICommand
    {
        readonly Func<Task> execute;
        readonly Func<object, bool> canExecute;

        public TaskLoaderCommand(Func<Task> execute, Func<object, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public TaskLoaderNotifier Notifier { get; } = new TaskLoaderNotifier();

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => _ = Notifier.Load(_ => execute());
    }

    public static class Initializer
    {
        internal static bool LoggerEnabled { get; private set; }

        /// <summary>With either flag on, the notifiers write the errors they catch to standard error.</summary>
        public static void Initialize(bool loggerEnabled, bool debugLogEnabled) => LoggerEnabled = loggerEnabled || debugLogEnabled;
    }
}

namespace Sharpnado.Tasks
{
    /// <summary>ConsiderCanceledAsFaulted: a cancelled task shows as an error.</summary>
    public static class TaskMonitorConfiguration
    {
        public static bool ConsiderCanceledAsFaulted { get; set; }
    }
}
