// Stand-in of the Android host: Android.Content (Context, Intent, ActivityFlags), Android.Content.PM (the package
// manager, which reads the app's Properties/AndroidManifest.xml) and Android.Content.Res (the app's drawables and xml
// resources).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.Content
{
    public class Context
    {
        public string PackageName => PackageManager.Package;

        public PackageManager PackageManager => ActivityHost.PackageManager;

        public Resources Resources => ActivityHost.Resources;

        public Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        /// <summary>
        /// The app's folder of that type, made if missing: under the folder that DRARO_FILES names, or else under the
        /// temp folder.
        /// </summary>
        public Java.IO.File GetExternalFilesDir(string type)
        {
            var root = Environment.GetEnvironmentVariable("DRARO_FILES");
            if (string.IsNullOrEmpty(root))
            {
                root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), PackageName, "files");
            }
            var dir = type == null ? root : System.IO.Path.Combine(root, type);
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }

        /// <summary>
        /// As Android does for an app that targets API 24 or later, an intent (or the one that a chooser carries) that
        /// hands a file:// uri to another app is refused with FileUriExposedException.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            var target = intent.Extras.Get(Intent.ExtraIntent) as Intent ?? intent;
            foreach (var uri in new[] { target.Data, target.Extras.Get(Intent.ExtraStream) as Android.Net.Uri })
            {
                if (uri != null && uri.ToString().StartsWith("file://") && PackageManager.TargetSdkVersion >= 24)
                {
                    throw new FileUriExposedException(uri + " exposed beyond app through Intent.getData()");
                }
            }
            ActivityHost.Started(intent);
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        NewTask = 0x10000000,
        NoHistory = 0x40000000,
    }

    public class Intent
    {
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }

        public string Type { get; private set; }

        public Android.Net.Uri Data { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Bundle Extras { get; } = new Bundle();

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Extras.Put(ExtraIntent, target);
            chooser.Extras.Put(ExtraTitle, title);
            return chooser;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras.Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            Extras.Put(name, value);
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        /// <summary>
        /// "action type=… data=… flags=… extras={…}", leaving out the parts that are not set.
        /// </summary>
        public override string ToString()
        {
            return Action + (Type != null ? " type=" + Type : "") + (Data != null ? " data=" + Data : "")
                + (Flags != 0 ? " flags=" + Flags : "") + " extras=" + Extras;
        }
    }
}

namespace Android.Content.PM
{
    public class PackageInfo
    {
        public string PackageName { get; internal set; }

        public string VersionName { get; internal set; }

        public int VersionCode { get; internal set; }
    }

    /// <summary>
    /// Knows the one installed package, the app's, from its manifest.
    /// </summary>
    public class PackageManager
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        readonly PackageInfo info;
        readonly XElement manifest;

        internal PackageManager(string manifestPath)
        {
            manifest = XDocument.Load(manifestPath).Root;
            info = new PackageInfo
            {
                PackageName = (string)manifest.Attribute("package"),
                VersionName = (string)manifest.Attribute(android + "versionName"),
                VersionCode = (int?)manifest.Attribute(android + "versionCode") ?? 0,
            };
        }

        internal string Package => info.PackageName;

        internal int TargetSdkVersion => (int?)manifest.Element("uses-sdk")?.Attribute(android + "targetSdkVersion") ?? 1;

        /// <summary>
        /// The name of the xml resource that the manifest's provider of that authority gives as its FILE_PROVIDER_PATHS,
        /// or null.
        /// </summary>
        internal string ProviderPaths(string authority)
        {
            var resource = (string)manifest.Element("application")?.Elements("provider")
                .FirstOrDefault(p => (string)p.Attribute(android + "authorities") == authority)?.Elements("meta-data")
                .FirstOrDefault(m => (string)m.Attribute(android + "name") == "android.support.FILE_PROVIDER_PATHS")
                ?.Attribute(android + "resource");
            return resource?.Substring("@xml/".Length);
        }

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            if (packageName != info.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }
            return info;
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: a drawable id is named by the app's Resource.Drawable class, and the drawable is read
    /// from Resources/drawable/ beside the app's assembly (a .png gives a BitmapDrawable of its size, a .xml shape a
    /// plain Drawable).
    /// </summary>
    public class Resources
    {
        readonly Assembly app;

        internal Resources(Assembly app)
        {
            this.app = app;
        }

        public Drawable GetDrawable(int id)
        {
            var name = app.GetTypes()
                .Where(t => t.Name == "Drawable" && t.DeclaringType?.Name == "Resource")
                .SelectMany(t => t.GetFields())
                .FirstOrDefault(f => f.IsLiteral && f.GetRawConstantValue() is int value && value == id)?.Name;
            var folder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(app.Location), "Resources", "drawable");
            var png = System.IO.Path.Combine(folder, name + ".png");
            if (name != null && File.Exists(png))
            {
                var data = File.ReadAllBytes(png);
                return new BitmapDrawable(this, BitmapFactory.DecodeByteArray(data, 0, data.Length, null)) { ResourceName = name };
            }
            if (name != null && File.Exists(System.IO.Path.Combine(folder, name + ".xml")))
            {
                return new Drawable { ResourceName = name };
            }
            throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        /// <summary>
        /// The root element of Resources/xml/&lt;name&gt;.xml.
        /// </summary>
        internal XElement GetXml(string name)
        {
            return XDocument.Load(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(app.Location), "Resources", "xml", name + ".xml")).Root;
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}
