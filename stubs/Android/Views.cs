// Stand-in of the Android host: Android.Views (View, ViewGroup, Window, GravityFlags) and the one widget that the
// renderers use (EditText). Views are plain: they have a size, a background and children, and draw nothing.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        Right = 5,
    }

    public class View
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Resources Resources => Context.Resources;

        /// <summary>
        /// In pixels; set by the layout, as on Android.
        /// </summary>
        public int Width { get; internal set; }

        public int Height { get; internal set; }

        public Drawable Background { get; set; }

        public virtual void Draw(Canvas canvas)
        {
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public void AddView(View child) => children.Add(child);

        public override void Draw(Canvas canvas)
        {
            foreach (var child in children)
            {
                child.Draw(canvas);
            }
        }
    }

    public class Window
    {
        internal Window(Context context)
        {
            DecorView = new View(context) { Width = ActivityHost.ScreenWidth, Height = ActivityHost.ScreenHeight };
        }

        /// <summary>
        /// The whole window, the size of the screen.
        /// </summary>
        public View DecorView { get; }
    }
}

namespace Android.Widget
{
    public class EditText : Android.Views.View
    {
        public EditText(Context context) : base(context)
        {
        }
    }
}

namespace Android.Webkit
{
    /// <summary>
    /// Placeholder: nothing here uses Android.Webkit, but a renderer imports the namespace.
    /// </summary>
    public class WebViewClient
    {
    }
}
