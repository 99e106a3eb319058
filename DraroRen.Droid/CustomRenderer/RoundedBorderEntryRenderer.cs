/*
 * Registers an Android renderer for RoundedBorderEntry that keeps the stock Entry behaviour and
 * swaps the native control's background for the bgentry drawable.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using DraroRen.CustomRenderer;
using DraroRen.Droid.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(RoundedBorderEntry), typeof(RoundedBorderEntryRenderer))]
namespace DraroRen.Droid.CustomRenderer
{
    public class RoundedBorderEntryRenderer : EntryRenderer
    {
        public RoundedBorderEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // The base call creates the native control, and this check skips the background change
            // when no control exists.
            if (Control != null)
            {
                Control.Background = Context.GetDrawable(Resource.Drawable.bgentry);
            }
        }
    }
}
