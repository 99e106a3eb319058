/*
 * The launcher activity: it initialises Xamarin.Forms with its bundle, hands itself to the
 * screenshot service, and then loads the shared App.
 */
using Android.App;
using Android.OS;
using DraroRen.Droid.DependencyServices;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DraroRen.Droid
{
    [Activity(Label = "DraroRen", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Forms.Init(this, bundle);
            // The screenshot service draws this activity's window.
            ScreenshotService.Activity = this;
            LoadApplication(new App());
        }
    }
}
