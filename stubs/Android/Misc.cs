// Stand-in of the Android host: the small types the app calls (Android.Net.Uri, Android.OS.Bundle and
// FileUriExposedException, Java.IO.File, AndroidX ContextCompat and FileProvider, Android.Runtime.ResourceIdManager)
// and Firebase Analytics, which prints each event as "ANALYTICS: <name> {k=v, ...}" instead of sending it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public class FileUriExposedException : Exception
    {
        public FileUriExposedException(string message) : base(message)
        {
        }
    }

    public class Bundle
    {
        readonly List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();

        public void PutString(string key, string value) => Put(key, value);

        public string GetString(string key) => Get(key) as string;

        public object Get(string key) => values.FirstOrDefault(p => p.Key == key).Value;

        internal void Put(string key, object value)
        {
            values.RemoveAll(p => p.Key == key);
            values.Add(new KeyValuePair<string, object>(key, value));
        }

        /// <summary>
        /// "{k=v, ...}" in the order the keys were put.
        /// </summary>
        public override string ToString() => "{" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}

namespace Android.Net
{
    public class Uri : IParcelable
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => text;
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// The app's resource ids are final here: nothing to update.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public override string ToString() => Path;
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
    }

    public class FileProvider
    {
        /// <summary>
        /// "content://&lt;authority&gt;/&lt;root name&gt;/&lt;path in the root&gt;" for a file under one of the
        /// external-files-path roots that the provider's FILE_PROVIDER_PATHS resource names; a file under none of
        /// them is refused, as on Android.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var pathsResource = context.PackageManager.ProviderPaths(authority);
            var path = System.IO.Path.GetFullPath(file.Path);
            foreach (var root in pathsResource == null ? new XElement[0] : context.Resources.GetXml(pathsResource).Elements("external-files-path"))
            {
                var folder = System.IO.Path.GetFullPath(System.IO.Path.Combine(context.GetExternalFilesDir(null).Path,
                    (string)root.Attribute("path") ?? "")).TrimEnd('/') + "/";
                if (path.StartsWith(folder))
                {
                    return Android.Net.Uri.Parse("content://" + authority + "/" + root.Attribute("name").Value + "/"
                        + System.Uri.EscapeDataString(path.Substring(folder.Length)).Replace("%2F", "/"));
                }
            }
            throw new ArgumentException("Failed to find configured root that contains " + file.Path);
        }
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        FirebaseAnalytics()
        {
        }

        public static FirebaseAnalytics GetInstance(Context context) => instance;

        public void LogEvent(string name, Bundle parameters)
        {
            ActivityHost.Print("ANALYTICS: " + name + " " + (parameters ?? new Bundle()));
        }
    }
}
