// Stand-in for the phone's Xamarin.Forms platform (Forms.Init, the activity, the renderers): one main
// thread with a queue and a SynchronizationContext, and the renderer's part of showing pages. Nothing is drawn.
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsPlatform
{
    public static class Platform
    {
        // The screen DeviceDisplay reports, in units.
        public static double Width => DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
        public static double Height => DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;

        static MainLoop loop;
        static Application app;
        static Page shownRoot;

        public static Page CurrentPage { get; private set; }

        // Raised on the main thread once a page is built, laid out and sent Appearing.
        public static event Action<Page> PageShown;

        public static bool IsMainThread => Thread.CurrentThread == loop?.Thread;

        public static void Init()
        {
            lock (typeof(Platform))
            {
                if (loop == null)
                {
                    Device.PlatformServices = new PlatformServices();
                    Device.Info = new PhoneInfo();
                    DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                    // Loaded before DependencyService looks, so the XAML loader's resource loader
                    // serves ResourceDictionary sources, as on the phone.
                    _ = typeof(Xamarin.Forms.Xaml.Extensions).Assembly;
                    loop = new MainLoop();
                }
            }
        }

        public static void Post(Action action) => loop.Post(_ => action(), null);

        public static void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        public static T Invoke<T>(Func<T> func) => IsMainThread ? func() : InvokeAsync(() => Task.FromResult(func())).GetAwaiter().GetResult();

        public static Task<T> InvokeAsync<T>(Func<Task<T>> func)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async () =>
            {
                try { done.SetResult(await func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }

        // From another thread: waits until the condition, evaluated on the main thread, holds.
        public static bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var watch = Stopwatch.StartNew();
            while (!Invoke(condition))
            {
                if (watch.Elapsed > timeout)
                {
                    return false;
                }
                Thread.Sleep(10);
            }
            return true;
        }

        // What the activity does: creates the Application on the main thread, starts it and shows its page.
        public static Application Start(Func<Application> createApp)
        {
            Init();
            return Invoke(() =>
            {
                Hook(app, false);
                Hook(shownRoot, false);
                shownRoot = CurrentPage = null;
                app = Application.Current = createApp();
                Hook(app, true);
                app.SendStart();
                Show();
                return app;
            });
        }

        // The app goes to the background (OnSleep), then the main loop ends.
        public static void Stop()
        {
            if (loop.Queue.IsAddingCompleted)
            {
                return;
            }
            try
            {
                Invoke(() => app?.SendSleep());
            }
            finally
            {
                loop.Queue.CompleteAdding();
            }
        }

        public static void Join() => loop.Thread.Join();

        static void OnChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MainPage" || e.PropertyName == "CurrentItem" || e.PropertyName == "CurrentPage")
            {
                Show();
            }
        }

        static void OnNavigated(object sender, ShellNavigatedEventArgs e) => Show();

        static void OnDescendantAdded(object sender, ElementEventArgs e) => Enable(e.Element);

        static void Hook(Element element, bool on)
        {
            if (element != null)
            {
                element.PropertyChanged -= OnChanged;
                element.PropertyChanged += on ? OnChanged : null;
            }
            if (element is Shell shell)
            {
                shell.Navigated -= OnNavigated;
                shell.Navigated += on ? OnNavigated : null;
            }
        }

        // A renderer made for each element is what lets it be measured and laid out.
        static void Enable(Element element)
        {
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
            }
            foreach (var child in element.LogicalChildren)
            {
                Enable(child);
            }
        }

        // The page the user sees: a Shell's current content (or the top of its section's stack).
        static Page Visible(Page root)
        {
            var section = (root as Shell)?.CurrentItem?.CurrentItem;
            if (section?.CurrentItem != null)
            {
                return section.Stack.Count > 1 ? section.Stack[^1] : ((IShellContentController)section.CurrentItem).GetOrCreateContent();
            }
            // Only a Shell section's stack and a NavigationPage's current page are looked at here.
            // The modal stack is never checked, so a page pushed modally does not become
            // CurrentPage in this stub, while on a phone it shows above the root.
            return root is NavigationPage nav ? nav.CurrentPage : root;
        }

        static void Show()
        {
            var root = app.MainPage;
            var page = Visible(root);
            if (page == CurrentPage && root == shownRoot)
            {
                return;
            }
            CurrentPage?.SendDisappearing();
            CurrentPage = page;
            if (root != shownRoot)
            {
                shownRoot?.SendDisappearing();
                Hook(shownRoot, false);
                Hook(root, true);
                shownRoot = root;
                Appear(root);
            }
            if (page != null)
            {
                Appear(page);
                PageShown?.Invoke(page);
            }
        }

        static void Appear(Page page)
        {
            if (page != null)
            {
                page.DescendantAdded -= OnDescendantAdded;
                page.DescendantAdded += OnDescendantAdded;
                Enable(page);
                page.Layout(new Rectangle(0, 0, Width, Height));
                page.SendAppearing();
            }
        }

        sealed class MainLoop : SynchronizationContext
        {
            public readonly BlockingCollection<(SendOrPostCallback, object)> Queue = new();
            public readonly Thread Thread;

            public MainLoop()
            {
                Thread = new Thread(Run) { IsBackground = true, Name = "Main" };
                Thread.Start();
            }

            public override void Post(SendOrPostCallback d, object state) => Queue.Add((d, state));

            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

            public override SynchronizationContext CreateCopy() => this;

            void Run()
            {
                SetSynchronizationContext(this);
                foreach (var (d, state) in Queue.GetConsumingEnumerable())
                {
                    // Here an exception thrown by a queued callback is only written to the error
                    // output, and the loop carries on with the next item. On an Android phone, an
                    // unhandled exception on the main thread ends the app instead.
                    try { d(state); }
                    catch (Exception e) { Console.Error.WriteLine("Main thread: " + e); }
                }
            }
        }
    }
}
