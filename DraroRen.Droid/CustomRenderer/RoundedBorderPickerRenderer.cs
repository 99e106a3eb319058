/*
 * Registers an Android Picker renderer for RoundedBorderPicker. When the element's Image is
 * non-empty, it gives the native control a layered background, with the bgentry border underneath
 * and a 40-pixel dropdown icon pinned to the right edge on top.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms.Platform.Android;
using DraroRen.CustomRenderer;
using DraroRen.Droid.CustomRenderer;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(RoundedBorderPicker), typeof(RoundedBorderPickerRenderer))]
namespace DraroRen.Droid.CustomRenderer
{
    class RoundedBorderPickerRenderer : PickerRenderer
    {
        RoundedBorderPicker element;
        public RoundedBorderPickerRenderer(Context context) : base(context)
        {

        }
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            element = (RoundedBorderPicker)Element;
            if (Control != null && Element != null)
            {
                // A null or empty Image leaves the default picker background untouched.
                if (!string.IsNullOrEmpty(element.Image))
                {
                    Control.Background = AddPickerStyles(element.Image);
                }
            }

        }
        public LayerDrawable AddPickerStyles(string imagePath)
        {
            var bgPicker = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.bgentry);
            // Layer order matters: index 0 is drawn first, so the border sits below the icon.
            Drawable[] layers = { bgPicker, GetDrawable(imagePath) };
            var layerDrawable = new LayerDrawable(layers);
            // Zero insets on all sides make the border layer fill the control bounds.
            layerDrawable.SetLayerInset(0, 0, 0, 0, 0);
            return layerDrawable;
        }
        BitmapDrawable GetDrawable(string imagePath)
        {
            var drawable = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.icon_dropdown);
            // The cast throws if the icon_dropdown resource is not a bitmap drawable.
            var bitmap = ((BitmapDrawable)drawable).Bitmap;
            var bit = new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, 40, 40, true));
            // Right gravity keeps the bitmap at its scaled size and aligns it to the right edge
            // instead of stretching it over the whole bounds.
            bit.Gravity = Android.Views.GravityFlags.Right;
            bit.GetPadding(new Rect(0, 0, 100, 0));
            return bit;
        }
    }
}
