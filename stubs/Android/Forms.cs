// Stand-in of the Android host: Xamarin.Forms.Forms and ExportRendererAttribute of Xamarin.Forms.Platform.Android.
// Forms.Init puts the Android platform services (main thread, timers, named sizes, text measures, URIs), the device
// info and the system resources into Xamarin.Forms, and registers the app's [assembly: ExportRenderer] and
// [assembly: Dependency] attributes.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    /// <summary>
    /// The app's isolated storage: a folder of its files.
    /// </summary>
    sealed class FolderStorage : IIsolatedStorageFile
    {
        readonly string root;

        public FolderStorage(string root) => this.root = root;

        string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    public static class Forms
    {
        /// <summary>
        /// The activity that called Init.
        /// </summary>
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            // The idiom is always Phone in this stub, whereas Xamarin.Forms on Android picks
            // Tablet when the device's smallest screen width is 600 dp or more.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, AndroidSystemResourcesProvider>();
            // Registers the renderers of the loaded assemblies, then their dependency services.
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        sealed class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !ActivityHost.IsMainThread;

            /// <summary>
            /// Always Light in this stub, whereas Xamarin.Forms on Android reads the night-mode
            /// setting of the current configuration and can answer Dark.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => ActivityHost.Post(action);

            public Ticker CreateTicker() => new MainThreadTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Default:
                        return typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType) ? 18 : 14;
                    case NamedSize.Micro:
                        return 10;
                    case NamedSize.Small:
                        return 14;
                    case NamedSize.Medium:
                        return 18;
                    case NamedSize.Large:
                        return 22;
                    case NamedSize.Body:
                    case NamedSize.Subtitle:
                        return 16;
                    case NamedSize.Caption:
                        return 12;
                    case NamedSize.Title:
                        return 24;
                    case NamedSize.Header:
                        return 96;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(size));
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                // Any URI throws here, so images from URIs never load; Xamarin.Forms on Android
                // fetches the URI over HTTP and returns the response stream.
                throw new NotSupportedException("The host stand-in loads no images or streams.");
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage(Android.App.Application.Context.GetExternalFilesDir("isolated").Path);

            /// <summary>
            /// Only prints the URI, whereas on Android this starts an activity with a view intent
            /// for the URI.
            /// </summary>
            public void OpenUriAction(Uri uri) => ActivityHost.Print("OPEN URI: " + uri);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Task.Delay(interval).ContinueWith(_ => ActivityHost.Post(() =>
                {
                    if (callback())
                    {
                        StartTimer(interval, callback);
                    }
                }));
            }

            public void QuitApplication()
            {
                throw new NotSupportedException("The host stand-in does not quit the app.");
            }

            /// <summary>
            /// What Android would measure, roughly: a character of text is 0.55 of the font size wide and a line 1.2
            /// of it high, text wraps at the width given, and buttons, entries and pickers are at least 48 high.
            /// Views without text measure nothing.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                string text;
                double fontSize;
                double minHeight = 48;
                switch (view)
                {
                    case Label label:
                        text = label.Text ?? label.FormattedText?.ToString();
                        fontSize = label.FontSize;
                        minHeight = 0;
                        break;
                    case Button button:
                        text = button.Text;
                        fontSize = button.FontSize;
                        break;
                    case Entry entry:
                        text = string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text;
                        fontSize = entry.FontSize;
                        break;
                    case Picker picker:
                        text = picker.SelectedItem?.ToString() ?? picker.Title;
                        fontSize = picker.FontSize;
                        break;
                    default:
                        return new SizeRequest(Size.Zero);
                }
                var width = (text ?? "").Length * fontSize * 0.55;
                var lines = widthConstraint > 0 && width > widthConstraint ? Math.Ceiling(width / widthConstraint) : 1;
                return new SizeRequest(new Size(Math.Min(width, widthConstraint), Math.Max(minHeight, lines * fontSize * 1.2)));
            }
        }

        /// <summary>
        /// Animation frames, about 60 a second, on the main thread.
        /// </summary>
        sealed class MainThreadTicker : Ticker
        {
            bool enabled;

            protected override void EnableTimer()
            {
                if (!enabled)
                {
                    enabled = true;
                    NextFrame();
                }
            }

            protected override void DisableTimer() => enabled = false;

            void NextFrame()
            {
                Task.Delay(16).ContinueWith(_ => ActivityHost.Post(() =>
                {
                    if (enabled)
                    {
                        SendSignals();
                        NextFrame();
                    }
                }));
            }
        }

        sealed class AndroidDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(ActivityHost.ScreenWidth, ActivityHost.ScreenHeight);

            public override Size ScaledScreenSize => new Size(ActivityHost.ScreenWidth / ActivityHost.Density, ActivityHost.ScreenHeight / ActivityHost.Density);

            public override double ScalingFactor => ActivityHost.Density;
        }

        /// <summary>
        /// Android's system styles are not part of the stand-in: an empty dictionary.
        /// </summary>
        sealed class AndroidSystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
