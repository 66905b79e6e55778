// Part of stubs/Host, the stand-in for the phone and Xamarin.Forms' platform renderer:
// what Forms asks of its platform, for an Android phone with no screen.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    class PlatformServices : IPlatformServices
    {
        readonly UiThread ui;
        readonly Phone phone;

        public PlatformServices(UiThread ui, Phone phone)
        {
            this.ui = ui;
            this.phone = phone;
        }

        public bool IsInvokeRequired => !ui.IsCurrent;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// This is fixed at Light, whereas Forms on Android follows the system's light or dark
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => ui.Post(_ => action(), null);

        // Nothing is drawn, so animations have no frames to tick.
        public Ticker CreateTicker() => new NoTicker();

        // Forms' XAML loader registers itself from Xamarin.Forms.Xaml, which may not be loaded yet.
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies().Append(typeof(Xamarin.Forms.Xaml.ArrayExtension).Assembly).Distinct().ToArray();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>
        /// Large gives 22 and every other size gives 14, whatever the target element; on Android,
        /// Micro and Medium have sizes of their own.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size == NamedSize.Large ? 22 : 14;

        /// <summary>
        /// Every view measures 100 by 40 whatever its content or constraints, whereas Android
        /// measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage(Path.Combine(phone.Store, "app"));

        public void OpenUriAction(Uri uri) => phone.openBrowser(uri.ToString());

        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Task.Delay(interval).ContinueWith(_ => BeginInvokeOnMainThread(() => { if (callback()) StartTimer(interval, callback); }));

        public void QuitApplication() => phone.closeApplication();

        class NoTicker : Ticker
        {
            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }
    }

    // The app's own files (Forms keeps its image cache there), in a folder of the phone's store.
    class AppStorage : IIsolatedStorageFile
    {
        readonly string root;

        public AppStorage(string root)
        {
            this.root = root;
        }

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(root, path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(root, path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Path.Combine(root, path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Path.Combine(root, path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(File.Open(Path.Combine(root, path), mode, access, share));
    }

    // A phone held upright.
    class PhoneInfo : DeviceInfo
    {
        public PhoneInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
