// Stand-in for what Forms.Init installs on Android: platform services, the animation ticker,
// the system styles, the app's storage folder and the screen's size.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsPlatform
{
    sealed class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => !Platform.IsMainThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// The theme is always Light here, whereas Forms on Android reports Dark when the system's
        /// night mode is on.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => Platform.Post(action);
        public Ticker CreateTicker() => new MainTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken token) => http.GetStreamAsync(uri, token);
        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();
        /// <summary>
        /// The empty body opens the URI nowhere, whereas Forms' Android services start a view
        /// intent so another app handles it.
        /// </summary>
        public void OpenUriAction(Uri uri) { }
        public void QuitApplication() => Platform.Stop();

        // Android's sizes, in scaled pixels.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body => 16, NamedSize.Caption => 12,
            NamedSize.Header => 96, NamedSize.Title => 24, NamedSize.Subtitle => 16, _ => 14,
        };

        // Native views measure nothing here: a fixed size, within the constraints.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 40)));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Platform.Post(() =>
            {
                if (!callback() || !timer.Change(interval, Timeout.InfiniteTimeSpan))
                {
                    timer.Dispose();
                }
            }), null, interval, Timeout.InfiniteTimeSpan);
        }
    }

    // Android's choreographer: a 60 Hz signal on the main thread (one at a time in the queue).
    sealed class MainTicker : Ticker
    {
        Timer timer;
        int pending;

        protected override void EnableTimer() => timer = new Timer(_ =>
        {
            if (Interlocked.Exchange(ref pending, 1) == 0)
            {
                Platform.Post(() => { pending = 0; SendSignals(); });
            }
        }, null, 0, 16);

        protected override void DisableTimer() => timer?.Dispose();
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            void Add(string key, double size) => resources[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } } };
            Add(Device.Styles.TitleStyleKey, 24);
            Add(Device.Styles.SubtitleStyleKey, 16);
            Add(Device.Styles.BodyStyleKey, 16);
            Add(Device.Styles.CaptionStyleKey, 12);
            Add(Device.Styles.ListItemTextStyleKey, 16);
            Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return resources;
        }
    }

    sealed class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(Platform.Width * ScalingFactor, Platform.Height * ScalingFactor);
        public override Size ScaledScreenSize => new Size(Platform.Width, Platform.Height);
        public override double ScalingFactor => DeviceDisplay.MainDisplayInfo.Density;
    }

    // The app's private storage: a folder in the device stand-in's app-data folder.
    sealed class AppStore : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(FileSystem.AppDataDirectory, "isolated", path);
        static Task<T> Done<T>(T value) => Task.FromResult(value);

        public Task CreateDirectoryAsync(string path) => Done(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Done(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Done(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Done<DateTimeOffset>(File.GetLastWriteTimeUtc(Full(path)));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Done<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }
}
