// Stand-in of the Android host: Xamarin.Forms.Platform.Android (FormsAppCompatActivity, Platform, the renderer base
// classes). The platform shows the application's pages as Android's does: the pages on screen are platform-enabled
// with every element in them, laid out on the screen and sent Appearing and Disappearing; each element with an
// exported renderer gets one; alerts are printed as "ALERT: <title>: <message> [<button> | <button>]" and answered
// with the accept button.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        Application application;
        Platform platform;

        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            this.application = application;
            platform = new Platform(this, application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            application?.SendStart();
        }

        protected override void OnDestroy()
        {
            platform?.Detach();
            base.OnDestroy();
        }
    }

    public class Platform
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        readonly Context context;
        readonly Application application;
        readonly HashSet<Page> attached = new HashSet<Page>();
        List<Page> shown = new List<Page>();

        internal Platform(Context context, Application application)
        {
            this.context = context;
            this.application = application;
            application.PropertyChanged += OnApplicationPropertyChanged;
            application.ModalPushed += OnNavigated;
            application.ModalPopped += OnNavigated;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlert);
            Update();
        }

        public static IVisualElementRenderer GetRenderer(VisualElement element)
        {
            return renderers.TryGetValue(element, out var renderer) ? renderer : null;
        }

        internal static Page VisiblePage() => ShownPages(Application.Current).LastOrDefault();

        internal void Detach()
        {
            application.PropertyChanged -= OnApplicationPropertyChanged;
            application.ModalPushed -= OnNavigated;
            application.ModalPopped -= OnNavigated;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
        }

        /// <summary>
        /// The top modal page, else the main page, and below it the current page of each navigation page.
        /// </summary>
        static List<Page> ShownPages(Application application)
        {
            var pages = new List<Page>();
            var page = application?.NavigationProxy.ModalStack.LastOrDefault() ?? application?.MainPage;
            while (page != null)
            {
                pages.Add(page);
                page = (page as IPageContainer<Page>)?.CurrentPage;
            }
            return pages;
        }

        void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
            {
                Update();
            }
        }

        void OnNavigated(object sender, EventArgs e) => Update();

        void Update()
        {
            var now = ShownPages(application);
            foreach (var page in shown.Except(now).Reverse())
            {
                page.SendDisappearing();
            }
            foreach (var page in now)
            {
                Attach(page);
            }
            foreach (var page in now)
            {
                page.SendAppearing();
            }
            shown = now;
        }

        void Attach(Page page)
        {
            if (attached.Add(page))
            {
                if (page is NavigationPage navigationPage)
                {
                    navigationPage.Pushed += OnNavigated;
                    navigationPage.Popped += OnNavigated;
                    navigationPage.PoppedToRoot += OnNavigated;
                }
                page.DescendantAdded += (sender, e) => Enable(e.Element);
                Enable(page);
            }
            page.Layout(new Rectangle(0, 0, ActivityHost.ScreenWidth / ActivityHost.Density, ActivityHost.ScreenHeight / ActivityHost.Density));
        }

        void Enable(Element element)
        {
            if (element is VisualElement visual && !visual.IsPlatformEnabled)
            {
                visual.IsPlatformEnabled = true;
                var type = Registrar.Registered.GetHandlerType(visual.GetType());
                if (type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type))
                {
                    var renderer = (IVisualElementRenderer)System.Activator.CreateInstance(type, context);
                    renderers.AddOrUpdate(visual, renderer);
                    renderer.SetElement(visual);
                }
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Enable(child);
            }
        }

        void OnAlert(Page sender, AlertArguments alert)
        {
            ActivityHost.Print("ALERT: " + alert.Title + ": " + alert.Message + " [" + string.Join(" | ", new[] { alert.Accept, alert.Cancel }.Where(button => button != null)) + "]");
            // The person taps the accept button (or the only one) once the main thread's current work is done.
            ActivityHost.Post(() => alert.SetResult(true));
        }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        global::Android.Views.View View { get; }

        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    /// <summary>
    /// The renderer is a view group, its element's size in pixels. Its child 0 is the native control, or, for a
    /// renderer without one, a plain view that stands for the element's content, of the same size.
    /// </summary>
    public abstract class ViewRenderer<TView, TNativeView> : ViewGroup, IVisualElementRenderer
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        public ViewGroup ViewGroup => this;

        VisualElement IVisualElementRenderer.Element => Element;

        global::Android.Views.View IVisualElementRenderer.View => this;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            }
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
            if (ChildCount == 0)
            {
                AddView(new global::Android.Views.View(Context));
            }
            Element.PropertyChanged += OnElementPropertyChanged;
            UpdateSize();
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }

        void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only size properties are followed here, whereas Xamarin.Forms renderers also carry
            // other changes, such as IsEnabled, IsVisible or Opacity, to the native view.
            if (e.PropertyName == VisualElement.WidthProperty.PropertyName || e.PropertyName == VisualElement.HeightProperty.PropertyName
                || e.PropertyName == VisualElement.WidthRequestProperty.PropertyName || e.PropertyName == VisualElement.HeightRequestProperty.PropertyName)
            {
                UpdateSize();
            }
        }

        /// <summary>
        /// The element's laid-out size, else its requested size, in pixels and at least 1 x 1.
        /// </summary>
        void UpdateSize()
        {
            var width = Element.Width > 0 ? Element.Width : Element.WidthRequest;
            var height = Element.Height > 0 ? Element.Height : Element.HeightRequest;
            Width = Math.Max(1, (int)Math.Round(width * ActivityHost.Density));
            Height = Math.Max(1, (int)Math.Round(height * ActivityHost.Density));
            var content = GetChildAt(0);
            content.Width = Width;
            content.Height = Height;
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, EditText>
    {
        public EntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            if (Control == null)
            {
                // The EditText takes none of the entry's properties (text, placeholder, font,
                // colours) and sends no typing back to the entry, whereas the Xamarin.Forms
                // EntryRenderer keeps the native control and the element in step.
                SetNativeControl(new EditText(Context));
            }
            base.OnElementChanged(e);
        }
    }

    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            if (Control == null)
            {
                // The EditText shows neither the picker's title nor its selected item and opens no
                // list when tapped, whereas the Xamarin.Forms PickerRenderer shows the selection
                // and opens a dialog to choose from the items.
                SetNativeControl(new EditText(Context));
            }
            base.OnElementChanged(e);
        }
    }
}
