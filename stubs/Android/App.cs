// Stand-in of the Android host: Android.App (the Activity attribute, Activity and the Application context).
using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        /// <summary>
        /// The app's context, there from the start of the process.
        /// </summary>
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        public Activity()
        {
            Window = new Window(this);
        }

        public Window Window { get; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        internal void Create()
        {
            OnCreate(null);
            OnStart();
        }

        internal void Destroy() => OnDestroy();
    }
}
