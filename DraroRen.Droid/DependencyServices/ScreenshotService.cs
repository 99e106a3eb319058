/*
 * Captures the current activity's window as PNG bytes for shared code. The Android side must
 * assign the static Activity before Capture is called, or Capture throws an exception.
 */
using Android.App;
using Android.Graphics;
using System;
using System.IO;
using DraroRen.DependencyServices;

[assembly: Xamarin.Forms.Dependency(typeof(DraroRen.Droid.DependencyServices.ScreenshotService))]
namespace DraroRen.Droid.DependencyServices
{
    public class ScreenshotService : IScreenshotService
    {
        public static Activity Activity { get; set; }

        public byte[] Capture()
        {
            if (Activity == null)
            {
                throw new Exception("You have to set ScreenshotService.Activity in your Android project");
            }

            var view = Activity.Window.DecorView;

            // The bitmap matches the decor view's current size, and the view draws itself into it
            // through the canvas.
            using var bitmap = Bitmap.CreateBitmap(view.Width, view.Height, Bitmap.Config.Argb8888);
            using var canvas = new Canvas(bitmap);
            view.Draw(canvas);

            byte[] data;
            using (var stream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 0, stream);
                data = stream.ToArray();
            }

            return data;
        }
    }
}
