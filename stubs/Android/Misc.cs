// Stand-in of the Android host: the small types 002 calls (Android.Net.Uri, Android.OS.Bundle, Java.IO.File,
// AndroidX ContextCompat, Android.Runtime.ResourceIdManager) and Firebase Analytics, which prints each event as
// "ANALYTICS: <name> {k=v, ...}" instead of sending it.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;

namespace Android.OS
{
    public interface IParcelable
    {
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
